/*
 * Round-trips each packet type of the communication protocol, and the older KomadoCore ones,
 * through a stream and checks that every field comes back unchanged. Each packet is written to a
 * MemoryStream and then read back through a stream that yields one byte per Read. Reading follows
 * the receiver's two steps: KmdBase.FromStream reads the common header, then the type's own
 * FromStream reads the body. Further tests cover the TCP packet maker, which reads packets in
 * sequence and returns null or a bare header when data runs short, and GetPacketKind, which maps
 * each data identity to its kind.
 */
using System;
using System.Drawing;
using System.IO;
using System.Text;
using Quasalia.Komado.KomadoCore.Communication;
using Xunit;
using CodecKind = Quasalia.Komado.KomadoCore.CodecKind;

namespace Quasalia.Komado.Tests
{
    public class PacketTests
    {
        /// <summary>
        /// Every packet here carries this Guid, and both round-trip helpers check that it comes
        /// back as the Uuid.
        /// </summary>
        static readonly Guid Id = CommandTests.Id;

        /// <summary>
        /// Hands out at most one byte a Read, as a network stream may.
        /// </summary>
        sealed class TrickleStream : MemoryStream
        {
            public TrickleStream(byte[] data) : base(data) { }

            public override int Read(byte[] buffer, int offset, int count)
            {
                // Capping count at 1 makes each call return at most one byte. A reader that
                // assumes a single Read fills its buffer would get short fields and fail the
                // checks that follow. At the end of the data this returns 0, as MemoryStream does.
                return base.Read(buffer, offset, Math.Min(count, 1));
            }
        }

        /// <summary>
        /// Writes the packet, checks that HeaderSize is what it wrote, and reads it back the way a
        /// receiver does, from a stream that trickles: the common header first, then the body.
        /// </summary>
        static T RoundTrip<T>(IKmdDataPacket packet, Func<Stream, KmdBase, T> read) where T : IKmdDataPacket
        {
            var s = new MemoryStream();
            packet.WriteStream(s);
            // HeaderSize must equal every byte that WriteStream produced, because the reread below
            // is expected to end exactly at the end of the stream.
            Assert.Equal(packet.HeaderSize, (uint)s.Length);
            s = new TrickleStream(s.ToArray());
            // KmdBase.FromStream consumes the common header before read is invoked, so read starts
            // at the body with the parsed header in hand.
            T back = read(s, KmdBase.FromStream(s));
            // Position equal to Length proves the readers consumed exactly the bytes written, no
            // fewer and none past the end.
            Assert.Equal(s.Length, s.Position);
            Assert.Equal(Id, back.Uuid);
            // Packets of this namespace are expected to report version 301 after the round trip.
            Assert.Equal(301u, back.Version);
            Assert.Equal(packet.Identity, back.Identity);
            Assert.Equal(packet.DataType, back.DataType);
            return back;
        }

        [Fact]
        public void ImagePacketsComeBackWithTheirValues()
        {
            // The negative X of -5 checks that rectangle coordinates come back as signed values.
            var image = RoundTrip(new KmdImage(Id) { FrameID = 3, CodecID = CodecKind.JPG, TransferRect = new Rectangle(-5, 6, 70, 80),
                ColorDepth = 24, ImageSize = 1000, ScreenSize = new Size(1920, 1080) }, KmdImage.FromStream);
            Assert.Equal(3u, image.FrameID);
            Assert.Equal(CodecKind.JPG, image.CodecID);
            Assert.Equal(new Rectangle(-5, 6, 70, 80), image.TransferRect);
            Assert.Equal(24u, image.ColorDepth);
            Assert.Equal(1000u, image.ImageSize);
            Assert.Equal(new Size(1920, 1080), image.ScreenSize);

            // Four distinct rectangles are used, so fields written or read in swapped order would
            // show up as a mismatch.
            var v3 = RoundTrip(new KmdImageVer3(Id) { RequestID = 4, CodecID = CodecKind.PNG, ScreenRect = new Rectangle(0, 0, 10, 10),
                TransferRect = new Rectangle(1, 1, 2, 2), OriginalRect = new Rectangle(3, 3, 4, 4), ViewRect = new Rectangle(5, 5, 6, 6), ImageSize = 77 },
                (Stream s, KmdBase b) => KmdImageVer3.FromStream(s, b));
            Assert.Equal(4u, v3.RequestID);
            Assert.Equal(CodecKind.PNG, v3.CodecID);
            Assert.Equal(new Rectangle(0, 0, 10, 10), v3.ScreenRect);
            Assert.Equal(new Rectangle(1, 1, 2, 2), v3.TransferRect);
            Assert.Equal(new Rectangle(3, 3, 4, 4), v3.OriginalRect);
            Assert.Equal(new Rectangle(5, 5, 6, 6), v3.ViewRect);
            Assert.Equal(77u, v3.ImageSize);

            var v31 = RoundTrip(new KmdImageVer31(Id) { RequestID = 5, ViewRect = new Rectangle(5, 5, 6, 6), ImageSize = 8,
                TransferMode = TransferMode.Burst, TouchMode = TouchMode.TouchAvailable }, KmdImageVer31.FromStream);
            Assert.Equal(5u, v31.RequestID);
            Assert.Equal(new Rectangle(5, 5, 6, 6), v31.ViewRect);
            Assert.Equal(8u, v31.ImageSize);
            Assert.Equal(TransferMode.Burst, v31.TransferMode);
            Assert.Equal(TouchMode.TouchAvailable, v31.TouchMode);

            var fragment = RoundTrip(new KmdFragmentImage(Id) { RequestID = 6, CodecID = CodecKind.RGB565, ScreenRect = new Rectangle(0, 0, 9, 9),
                TransferRect = new Rectangle(1, 2, 3, 4), OriginalRect = new Rectangle(2, 2, 2, 2), ViewRect = new Rectangle(7, 7, 1, 1), BlockCount = 12 },
                KmdFragmentImage.FromStream);
            Assert.Equal(6u, fragment.RequestID);
            Assert.Equal(CodecKind.RGB565, fragment.CodecID);
            Assert.Equal(new Rectangle(0, 0, 9, 9), fragment.ScreenRect);
            Assert.Equal(new Rectangle(1, 2, 3, 4), fragment.TransferRect);
            Assert.Equal(new Rectangle(2, 2, 2, 2), fragment.OriginalRect);
            Assert.Equal(new Rectangle(7, 7, 1, 1), fragment.ViewRect);
            Assert.Equal(12u, fragment.BlockCount);

            // FragmentImageHeader is read straight from position 0 with no common header first.
            // Its written length is checked against its own PACKET_HEADER_SIZE.
            var header = new MemoryStream();
            new FragmentImageHeader { TransferRect = new Rectangle(1, 2, 3, 4), RealSize = new Size(5, 6), ImageSize = 7 }.WriteStream(header);
            Assert.Equal(FragmentImageHeader.PACKET_HEADER_SIZE, (uint)header.Length);
            // Rewinding is needed because writing leaves the position at the end of the stream.
            header.Position = 0;
            var h = FragmentImageHeader.FromStream(header);
            Assert.Equal(new Rectangle(1, 2, 3, 4), h.TransferRect);
            Assert.Equal(new Size(5, 6), h.RealSize);
            Assert.Equal(7u, h.ImageSize);
        }

        [Fact]
        public void ControlPacketsComeBackWithTheirValues()
        {
            var error = RoundTrip(new KmdError(Id) { Error1 = KmdErrorCode.UdpOverImage, Error2 = 99 }, KmdError.FromStream);
            Assert.Equal(KmdErrorCode.UdpOverImage, error.Error1);
            Assert.Equal(99u, error.Error2);

            // A CursorID of long.MaxValue fills all 64 bits and the negative corner checks signed
            // coordinates. ImageKind combines two flags, so the value must be kept whole rather
            // than matched to a single member.
            var cursor = RoundTrip(new CursorPacket(Id) { CursorID = long.MaxValue, TransferRect = new Rectangle(-1, -2, 30, 40),
                State = CursorState.OutRange, ImageKind = CursorImageKind.Hidden | CursorImageKind.Both, MaskSize = new Size(32, 64),
                ImageSize = 500, MaskImageSize = 256 }, CursorPacket.FromStream);
            Assert.Equal(long.MaxValue, cursor.CursorID);
            Assert.Equal(new Rectangle(-1, -2, 30, 40), cursor.TransferRect);
            Assert.Equal(CursorState.OutRange, cursor.State);
            Assert.Equal(CursorImageKind.Hidden | CursorImageKind.Both, cursor.ImageKind);
            Assert.Equal(new Size(32, 64), cursor.MaskSize);
            Assert.Equal(500u, cursor.ImageSize);
            Assert.Equal(256u, cursor.MaskImageSize);

            // Each numeric field gets a distinct value from 1 to 7, so any two fields swapped in
            // the layout would fail the comparison.
            var container = RoundTrip(new ContainerPacket(Id) { CountainerDataIdentity = Encoding.ASCII.GetBytes("IMG3"), SequenceIndex = 1,
                SequenceCount = 2, Size = 3, TotalSize = 4, Offset = 5, SerialNumber = 6, RequestID = 7 }, ContainerPacket.FromStream);
            Assert.Equal(Encoding.ASCII.GetBytes("IMG3"), container.CountainerDataIdentity);
            // The six fields are compared as one array, so a failure shows the whole sequence at
            // once.
            Assert.Equal(new long[] { 1, 2, 3, 4, 5, 6 }, new[] { container.SequenceIndex, container.SequenceCount, container.Size,
                container.TotalSize, container.Offset, container.SerialNumber });
            Assert.Equal(7u, container.RequestID);

            var retransmission = RoundTrip(new RetransmissionRequest(Id) { CountainerDataIdentity = Encoding.ASCII.GetBytes("IMG1"),
                ContainerID = 8, SequenceCount = 9 }, RetransmissionRequest.FromStream);
            Assert.Equal(Encoding.ASCII.GetBytes("IMG1"), retransmission.CountainerDataIdentity);
            Assert.Equal(8u, retransmission.ContainerID);
            Assert.Equal(9u, retransmission.SequenceCount);

            // The name mixes characters outside ASCII with ASCII ones, so the string must be
            // written and read back at its full length.
            var info = RoundTrip(new KmdDeviceInformation(Id) { Name = "デスクトップ-PC", VersionMajorOfHost = 1, VersionMinorOfHost = 2,
                VersionBuildOfHost = 3, VersionReleaseOfHost = 4, HostOS = HostOS.Windows, VersionMajorOfHostOS = 10,
                VersionMinorOfHostOS = 0, VersionBuildOfHostOS = 19045 }, KmdDeviceInformation.FromStream);
            Assert.Equal("デスクトップ-PC", info.Name);
            Assert.Equal(new uint[] { 1, 2, 3, 4, 10, 0, 19045 }, new[] { info.VersionMajorOfHost, info.VersionMinorOfHost,
                info.VersionBuildOfHost, info.VersionReleaseOfHost, info.VersionMajorOfHostOS, info.VersionMinorOfHostOS, info.VersionBuildOfHostOS });
            Assert.Equal(HostOS.Windows, info.HostOS);
        }

        [Fact]
        public void InputPacketsComeBackAndNameTheirKind()
        {
            // A TimeCount of 123456789012 is larger than 4294967295, the largest 32-bit unsigned
            // value, so it survives only if the field keeps 64 bits.
            var keyboard = RoundTrip(new KmdKeyboard(Id, 123456789012, KeyType.Windows, 0x41, KeyState.Up), KmdKeyboard.FromStream);
            Assert.Equal(123456789012, keyboard.TimeCount);
            Assert.Equal(KeyType.Windows, keyboard.KeyType);
            Assert.Equal(0x41u, keyboard.KeyCode);
            Assert.Equal(KeyState.Up, keyboard.KeyState);
            // CheckDataType names the input kind for keyboard and multi-touch packets and returns
            // Undefined for others, such as an image packet.
            Assert.Equal(PacketUtilities.DataType.Keyboard, PacketUtilities.CheckDataType(keyboard));

            var touch = new KmdMTouch(Id, 42, new RectangleF(0, 0, 100, 50), new SizeF(12.5f, 7.25f));
            // The list is filled to exactly TOUCH_COUNT elements, because writing with fewer
            // throws, as the last lines of this test check.
            for (short i = 0; i < KmdMTouch.TOUCH_COUNT; i++)
            {
                touch.Touches.Add(new KmdMTouch.TouchElement(i, TouchStatus.Move, new PointF(i + 0.5f, -i), new SizeF(-4, 6.5f)));
            }
            var mtouch = RoundTrip(touch, KmdMTouch.FromStream);
            Assert.Equal(42, mtouch.TimeCount);
            Assert.Equal(new RectangleF(0, 0, 100, 50), mtouch.TouchRange);
            Assert.Equal(new SizeF(12.5f, 7.25f), mtouch.ScreenSize);
            Assert.Equal(KmdMTouch.TOUCH_COUNT, mtouch.Touches.Count);
            // Element 9 was built with i = 9, so it must come back with ID 9, location (9 + 0.5,
            // -9) = (9.5, -9) and Move status. Its shared size has a negative width of -4, which
            // checks signed floats.
            Assert.Equal(9, mtouch.Touches[9].ID);
            Assert.Equal(TouchStatus.Move, mtouch.Touches[9].Status);
            Assert.Equal(new PointF(9.5f, -9), mtouch.Touches[9].Location);
            Assert.Equal(new SizeF(-4, 6.5f), mtouch.Touches[9].Size);
            Assert.Equal(PacketUtilities.DataType.MultiTouch, PacketUtilities.CheckDataType(mtouch));
            Assert.Equal(PacketUtilities.DataType.Undefined, PacketUtilities.CheckDataType(new KmdImage(Id)));

            var touchInfo = RoundTrip(new KmdTcpTouchInfo(Id) { TouchAvailability = TouchAvailability.Expand,
                TouchCapability = TouchCapability.MultiTouch, TouchStatus = TouchMode.TouchUnavailableCauseMirrorMode },
                (Stream s, KmdBase b) => KmdTcpTouchInfo.FromStream(s, b));
            Assert.Equal(TouchAvailability.Expand, touchInfo.TouchAvailability);
            Assert.Equal(TouchCapability.MultiTouch, touchInfo.TouchCapability);
            Assert.Equal(TouchMode.TouchUnavailableCauseMirrorMode, touchInfo.TouchStatus);

            // With one element removed, TOUCH_COUNT - 1 touches remain, and WriteStream throws
            // InvalidOperationException.
            touch.Touches.RemoveAt(0);
            Assert.Throws<InvalidOperationException>(() => touch.WriteStream(new MemoryStream()));
        }

        [Fact]
        public void PacketMakerReadsImageThenErrorAndWaitsOnShortData()
        {
            var s = new MemoryStream();
            // Two packets are written back to back, so the maker must stop at the end of the first
            // and pick the second's type from its own header.
            new KmdImage(Id) { FrameID = 1, CodecID = CodecKind.PNG }.WriteStream(s);
            new KmdError(Id) { Error1 = KmdErrorCode.FailedToGetImage }.WriteStream(s);
            s.Position = 0;
            Assert.Equal(1u, Assert.IsType<KmdImage>(KmdTcpPacketMaker.FromStream(s)).FrameID);
            Assert.Equal(KmdErrorCode.FailedToGetImage, Assert.IsType<KmdError>(KmdTcpPacketMaker.FromStream(s)).Error1);
            // At the end of the stream the maker returns null rather than throwing.
            Assert.Null(KmdTcpPacketMaker.FromStream(s));

            // Less than the header: nothing. Header but short body: the bare header.
            var shortStream = new MemoryStream(s.ToArray(), 0, 40);
            // 31 bytes are fewer than the common header, so nothing is returned. The 40-byte
            // stream holds the header but only part of the image body.
            Assert.Null(KmdTcpPacketMaker.FromStream(new MemoryStream(s.ToArray(), 0, 31)));
            var bare = Assert.IsType<KmdBase>(KmdTcpPacketMaker.FromStream(shortStream));
            // The bare header still reports KmdImage.PACKET_SIZE, the size of the whole packet it
            // announced, not the 40 bytes actually available.
            Assert.Equal(KmdImage.PACKET_SIZE, bare.HeaderSize);

            var cursor = new MemoryStream();
            new CursorPacket(Id).WriteStream(cursor);
            cursor.Position = 0;
            // The cursor packet is written by its own class, yet this maker throws
            // ArgumentException for it, unlike the image and error packets above.
            Assert.Throws<ArgumentException>(() => KmdTcpPacketMaker.FromStream(cursor));
        }

        [Fact]
        public void GetPacketKindNamesEveryDataType()
        {
            // Each class's DataIdentify maps to its own PacketDataKind, and bytes that match none
            // of them, such as "????", give Undefined.
            Assert.Equal(PacketDataKind.Image1, KmdBase.GetPacketKind(KmdImage.DataIdentify));
            Assert.Equal(PacketDataKind.Image2, KmdBase.GetPacketKind(KmdImageVer3.DataIdentify));
            Assert.Equal(PacketDataKind.Image3, KmdBase.GetPacketKind(KmdImageVer31.DataIdentify));
            Assert.Equal(PacketDataKind.Error, KmdBase.GetPacketKind(KmdError.DataIdentify));
            Assert.Equal(PacketDataKind.Cursor, KmdBase.GetPacketKind(CursorPacket.DataIdentify));
            Assert.Equal(PacketDataKind.Container, KmdBase.GetPacketKind(ContainerPacket.DataIdentify));
            Assert.Equal(PacketDataKind.RetransmissionReq, KmdBase.GetPacketKind(RetransmissionRequest.DataIdentify));
            Assert.Equal(PacketDataKind.FragmentsImage, KmdBase.GetPacketKind(KmdFragmentImage.DataIdentify));
            Assert.Equal(PacketDataKind.HostInformation, KmdBase.GetPacketKind(KmdDeviceInformation.DataIdentify));
            Assert.Equal(PacketDataKind.MToutch, KmdBase.GetPacketKind(KmdMTouch.DataIdentify));
            Assert.Equal(PacketDataKind.TouchInformation, KmdBase.GetPacketKind(KmdTcpTouchInfo.DataIdentify));
            Assert.Equal(PacketDataKind.Keyboard, KmdBase.GetPacketKind(KmdKeyboard.DataIdentify));
            Assert.Equal(PacketDataKind.Undefined, KmdBase.GetPacketKind(Encoding.ASCII.GetBytes("????")));
        }

        /// <summary>
        /// Makes the same checks as RoundTrip for the KomadoCore packet types, except that the
        /// expected version is passed in and Identity is not compared.
        /// </summary>
        static T LegacyRoundTrip<T>(KomadoCore.IKmdDataPacket packet, Func<Stream, KomadoCore.KmdBase, T> read, uint version)
            where T : KomadoCore.IKmdDataPacket
        {
            var s = new MemoryStream();
            packet.WriteStream(s);
            Assert.Equal(packet.HeaderSize, (uint)s.Length);
            s = new TrickleStream(s.ToArray());
            T back = read(s, KomadoCore.KmdBase.FromStream(s));
            Assert.Equal(s.Length, s.Position);
            Assert.Equal(Id, back.Uuid);
            Assert.Equal(version, back.Version);
            Assert.Equal(packet.DataType, back.DataType);
            return back;
        }

        [Fact]
        public void LegacyPacketsComeBackWithTheirValues()
        {
            // The legacy image and error packets report version 301, while the cursor, container
            // and retransmission packets below report 200.
            var image = LegacyRoundTrip(new KomadoCore.KmdImage(Id) { FrameID = 2, CodecID = CodecKind.RAW, TransferRect = new Rectangle(1, 2, 3, 4),
                ColorDepth = 16, ImageSize = 10, ScreenSize = new Size(800, 600) }, KomadoCore.KmdImage.FromStream, 301);
            Assert.Equal(2u, image.FrameID);
            Assert.Equal(CodecKind.RAW, image.CodecID);
            Assert.Equal(new Rectangle(1, 2, 3, 4), image.TransferRect);
            Assert.Equal(16u, image.ColorDepth);
            Assert.Equal(10u, image.ImageSize);
            Assert.Equal(new Size(800, 600), image.ScreenSize);

            var error = LegacyRoundTrip(new KomadoCore.KmdError(Id) { Error1 = KomadoCore.KmdErrorCode.UnknownCodec, Error2 = 3 },
                KomadoCore.KmdError.FromStream, 301);
            Assert.Equal(KomadoCore.KmdErrorCode.UnknownCodec, error.Error1);
            Assert.Equal(3u, error.Error2);

            var cursor = LegacyRoundTrip(new KomadoCore.CursorPacket(Id) { CursorID = 5, TransferRect = new Rectangle(1, 1, 8, 8),
                State = KomadoCore.CursorState.InRange, ImageKind = KomadoCore.CursorImageKind.MaskOnly, MaskSize = new Size(8, 16),
                ImageSize = 6, MaskImageSize = 7 }, KomadoCore.CursorPacket.FromStream, 200);
            Assert.Equal(5, cursor.CursorID);
            Assert.Equal(new Rectangle(1, 1, 8, 8), cursor.TransferRect);
            Assert.Equal(KomadoCore.CursorState.InRange, cursor.State);
            Assert.Equal(KomadoCore.CursorImageKind.MaskOnly, cursor.ImageKind);
            Assert.Equal(new Size(8, 16), cursor.MaskSize);
            Assert.Equal(new uint[] { 6, 7 }, new[] { cursor.ImageSize, cursor.MaskImageSize });

            // Unlike the newer container packet, this one carries a ContainerID. All seven fields
            // hold distinct values and are checked together as one array.
            var container = LegacyRoundTrip(new KomadoCore.ContainerPacket(Id) { CountainerDataIdentity = Encoding.ASCII.GetBytes("IMG1"),
                ContainerID = 1, SequenceIndex = 2, SequenceCount = 3, TotalSize = 4, Size = 5, Offset = 6, RequiestID = 7 },
                KomadoCore.ContainerPacket.FromStream, 200);
            Assert.Equal(Encoding.ASCII.GetBytes("IMG1"), container.CountainerDataIdentity);
            Assert.Equal(new uint[] { 1, 2, 3, 4, 5, 6, 7 }, new[] { container.ContainerID, container.SequenceIndex, container.SequenceCount,
                container.TotalSize, container.Size, container.Offset, container.RequiestID });

            var retransmission = LegacyRoundTrip(new KomadoCore.RetransmissionRequest(Id) { CountainerDataIdentity = Encoding.ASCII.GetBytes("IMG1"),
                ContainerID = 8, SequenceCount = 9 }, KomadoCore.RetransmissionRequest.FromStream, 200);
            Assert.Equal(new uint[] { 8, 9 }, new[] { retransmission.ContainerID, retransmission.SequenceCount });

            // The legacy maker reads a lone error packet and, like the newer maker, returns null
            // for 31 zero bytes.
            var s = new MemoryStream();
            new KomadoCore.KmdError(Id) { Error1 = KomadoCore.KmdErrorCode.OtherError }.WriteStream(s);
            s.Position = 0;
            Assert.Equal(KomadoCore.KmdErrorCode.OtherError, Assert.IsType<KomadoCore.KmdError>(KomadoCore.KmdTcpPacketMaker.FromStream(s)).Error1);
            Assert.Null(KomadoCore.KmdTcpPacketMaker.FromStream(new MemoryStream(new byte[31])));
        }
    }
}
