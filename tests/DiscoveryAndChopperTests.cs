/*
 * Checks two parts of the wire format. The first is DataChopper, which splits a stream into
 * numbered container pieces. The second is the UDP discovery packets: the yell sent to find hosts
 * and the reply a host answers with. Written puts a packet into a rewound MemoryStream so it can
 * be read back, and PacketUtilities classifies bytes by their four-byte identity. One test swaps
 * the identifier rules through the process-wide Manager.PacketIdentifierCustomizer and restores
 * the default in finally, because the other tests classify with the default rules. The legacy
 * KomadoCore counterparts are checked to cut and round-trip the same way.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using Quasalia.Komado.KomadoCore;
using Quasalia.Komado.KomadoCore.Communication;
using Xunit;
using DataChopper = Quasalia.Komado.KomadoCore.Communication.DataChopper;
using ContainerPacket = Quasalia.Komado.KomadoCore.Communication.ContainerPacket;
using KmdBase = Quasalia.Komado.KomadoCore.Communication.KmdBase;
using KmdError = Quasalia.Komado.KomadoCore.Communication.KmdError;
using KmdImage = Quasalia.Komado.KomadoCore.Communication.KmdImage;
using KmdUdpCommon = Quasalia.Komado.KomadoCore.Communication.KmdUdpCommon;
using KmdUdpIamHere = Quasalia.Komado.KomadoCore.Communication.KmdUdpIamHere;

namespace Quasalia.Komado.Tests
{
    public class DataChopperTests
    {
        /// <summary>
        /// Ten bytes 0 to 9; with pieces of 4 this gives 0-3, 4-7 and a short last piece 8-9.
        /// </summary>
        static readonly byte[] Source = Enumerable.Range(0, 10).Select(i => (byte)i).ToArray();
        /// <summary>
        /// A four-byte container data identity; three or five bytes are rejected below.
        /// </summary>
        static readonly byte[] Type = Encoding.ASCII.GetBytes("IMG3");

        [Fact]
        public void ChopsIntoContainerPiecesWithAShortLastOne()
        {
            // As the assertions show, the arguments are the UUID, serial number 77, piece size 4,
            // request id 5, the identity and the source.
            var chopper = new DataChopper(CommandTests.Id, 77, 4, 5, Type, new MemoryStream(Source));
            // 10 bytes in pieces of 4 round up to 3 pieces.
            Assert.Equal(3, chopper.SequenceCount);

            // Pieces can be cut in any order; the last one is asked for first.
            var last = chopper.Chop(2);
            Assert.Equal(new byte[] { 8, 9 }, last.Data);
            // Index 2 of 3, size 2 of a total of 10, offset 2 × 4 = 8, serial 77.
            Assert.Equal(new long[] { 2, 3, 2, 10, 8, 77 }, new[] { last.Packet.SequenceIndex, last.Packet.SequenceCount,
                last.Packet.Size, last.Packet.TotalSize, last.Packet.Offset, last.Packet.SerialNumber });
            Assert.Equal(5u, last.Packet.RequestID);
            Assert.Equal(Type, last.Packet.CountainerDataIdentity);

            // A piece on the wire is its container header followed by its data.
            var s = last.ToStream(new MemoryStream());
            // Rewinds to read from the start of what ToStream wrote.
            s.Position = 0;
            var header = ContainerPacket.FromStream(s, null);
            Assert.Equal(PacketDataKind.Container, KmdBase.GetPacketKind(header.DataType));
            Assert.Equal(8, header.Offset);
            // ReadBytes(10) asks for more than is left and gets only the two data bytes, which
            // shows that nothing follows the data.
            Assert.Equal(new byte[] { 8, 9 }, new BinaryReader(s).ReadBytes(10));

            Assert.Equal(new byte[] { 4, 5, 6, 7 }, chopper.Chop(1).Data);
            // Only indexes 0 to 2 exist for three pieces.
            Assert.Throws<ArgumentOutOfRangeException>(() => chopper.Chop(3));
            Assert.Throws<ArgumentException>(() => new DataChopper(CommandTests.Id, 1, 4, 5, new byte[3], new MemoryStream(Source)));
        }

        [Fact]
        public void LegacyChopperCutsTheSameWay()
        {
            // In the legacy chopper the 3 becomes the container id, and its counts are uint.
            var chopper = new KomadoCore.DataChopper(CommandTests.Id, 3, 4, 5, Type, new MemoryStream(Source));
            Assert.Equal(3u, chopper.SequenceCount);
            var last = chopper.Chop(2);
            Assert.Equal(new byte[] { 8, 9 }, last.Data);
            // Container id 3, then the same cut as above: index 2 of 3, size 2, total 10, offset
            // 8, request id 5.
            Assert.Equal(new uint[] { 3, 2, 3, 2, 10, 8, 5 }, new[] { last.Packet.ContainerID, last.Packet.SequenceIndex,
                last.Packet.SequenceCount, last.Packet.Size, last.Packet.TotalSize, last.Packet.Offset, last.Packet.RequiestID });
            Assert.Equal(Source.Take(4), chopper.Chop(0).Data);
            Assert.Throws<ArgumentOutOfRangeException>(() => chopper.Chop(3));
            Assert.Throws<ArgumentException>(() => new KomadoCore.DataChopper(CommandTests.Id, 1, 4, 5, new byte[5], new MemoryStream(Source)));
        }
    }

    public class DiscoveryTests
    {
        /// <summary>
        /// Runs a writer against a new MemoryStream and rewinds it, so the result can be read back
        /// at once.
        /// </summary>
        static MemoryStream Written(Action<Stream> write)
        {
            var s = new MemoryStream();
            write(s);
            s.Position = 0;
            return s;
        }

        [Fact]
        public void YellAndReplyComeBackAndAreToldApart()
        {
            var yell = Written(KmdUdpNameResolution.MakeYell(CommandTests.Id, "host-a").WriteStream);
            // A yell is exactly PACKET_SIZE bytes long.
            Assert.Equal(KmdUdpNameResolution.PACKET_SIZE, (uint)yell.Length);
            byte[] yellBytes = yell.ToArray();
            // Classification takes two steps: CheckPacket tells name resolution from data by the
            // identity, then CheckNameResolvePacket tells a yell from a reply.
            Assert.Equal(FixedPacketType.NameResolution, PacketUtilities.CheckPacket(yellBytes, 0));
            Assert.Equal(UdpPacketKind.Yell, PacketUtilities.CheckNameResolvePacket(yellBytes, 0));
            var heard = KmdUdpCommon.FromStream(yell);
            Assert.Equal(UdpPacketKind.Yell, heard.KindIdentity);
            Assert.Equal(CommandTests.Id, heard.Uuid);
            // The yell carries version 301.
            Assert.Equal(301u, heard.Version);
            Assert.Equal("host-a", heard.Name);

            // A non-ASCII host name and the needs-password flag both have to survive the round
            // trip.
            var reply = Written(KmdUdpIamHere.MakeReply(CommandTests.Id, "ホスト", true).WriteStream);
            Assert.Equal(KmdUdpIamHere.PACKET_SIZE, (uint)reply.Length);
            Assert.Equal(UdpPacketKind.Replay, PacketUtilities.CheckNameResolvePacket(reply.ToArray(), 0));
            var common = KmdUdpCommon.FromStream(reply);
            // A reply is read in two steps: the common part first, then the reply's own fields
            // from the same stream, right after it.
            var iamHere = KmdUdpIamHere.FromStream(common, reply);
            Assert.Equal(UdpPacketKind.Replay, iamHere.KindIdentity);
            Assert.Equal(KmdUdpIamHere.PACKET_SIZE, iamHere.HeaderSize);
            Assert.Equal("ホスト", iamHere.Name);
            Assert.True(iamHere.IsNeedsPassword);

            // Data packets and anything else are other kinds; a short buffer or a data id is no yell or reply.
            Assert.Equal(FixedPacketType.Data, PacketUtilities.CheckPacket(Written(new KmdError(CommandTests.Id).WriteStream).ToArray(), 0));
            // An unknown identity is reported as Undefined rather than as an error.
            Assert.Equal(FixedPacketType.Undefined, PacketUtilities.CheckPacket(Encoding.ASCII.GetBytes("XYZW"), 0));
            // Only two bytes remain from that offset, too few for a four-byte identity.
            Assert.Throws<ArgumentException>(() => PacketUtilities.CheckPacket(yellBytes, yellBytes.Length - 2));
            // The data identity is no name-resolution packet, so asking whether it is a yell or a
            // reply throws.
            Assert.Throws<InvalidOperationException>(() => PacketUtilities.CheckNameResolvePacket(PacketUtilities.PacketDataID, 0));
        }

        /// <summary>
        /// Test rules: a first byte 'Y' marks name resolution and a fourth byte '!' a yell. YEL!
        /// therefore passes both checks, YES? is a reply, and DATA is data.
        /// </summary>
        class SwappedRules : IPacketIdentifierCustomizer
        {
            public FixedPacketType CheckFixedPacket(byte[] bytes, int offset)
            {
                return bytes[offset] == (byte)'Y' ? FixedPacketType.NameResolution : FixedPacketType.Data;
            }

            public UdpPacketKind CheckNameResolvePacket(byte[] bytes, int offset)
            {
                return bytes[offset + 3] == (byte)'!' ? UdpPacketKind.Yell : UdpPacketKind.Replay;
            }

            public byte[] PacketYellID => Encoding.ASCII.GetBytes("YEL!");
            public byte[] PacketReplayID => Encoding.ASCII.GetBytes("YES?");
            public byte[] PacketDataID => Encoding.ASCII.GetBytes("DATA");
        }

        [Fact]
        public void SwappedIdentifierRulesMakeAndTellThePackets()
        {
            // Process-wide setting; AssemblyInfo turns off parallel tests so that no other test
            // runs with these rules.
            Manager.PacketIdentifierCustomizer = new SwappedRules();
            try
            {
                byte[] yell = Written(KmdUdpNameResolution.MakeYell(CommandTests.Id, "b").WriteStream).ToArray();
                Assert.Equal("YEL!", Encoding.ASCII.GetString(yell, 0, 4));
                Assert.Equal(FixedPacketType.NameResolution, PacketUtilities.CheckPacket(yell, 0));
                Assert.Equal(UdpPacketKind.Yell, KmdUdpCommon.FromStream(new MemoryStream(yell)).KindIdentity);
                // A reply made under these rules reads as a reply, because YES? has no '!' in its
                // fourth byte.
                Assert.Equal(UdpPacketKind.Replay, KmdUdpIamHere.MakeReply(CommandTests.Id, "b", false).KindIdentity);
                Assert.Equal("DATA", Encoding.ASCII.GetString(new KmdImage(CommandTests.Id).Identity));
            }
            finally
            {
                // Restored even when an assertion above fails.
                Manager.PacketIdentifierCustomizer = Manager.DefaultPacketIdentifierCustomizer;
            }
            // Once restored, a KmdImage identity is data under the default rules again.
            Assert.Equal(FixedPacketType.Data, PacketUtilities.CheckPacket(new KmdImage(CommandTests.Id).Identity, 0));
        }

        [Fact]
        public void LegacyYellAndReplyComeBack()
        {
            // The legacy yell is made by KmdUdpIamHere and is exactly the common packet size.
            var yell = Written(KomadoCore.KmdUdpIamHere.MakeYell(CommandTests.Id).WriteStream);
            Assert.Equal(KomadoCore.KmdUdpCommon.PACKET_SIZE, (uint)yell.Length);
            var heard = KomadoCore.KmdUdpCommon.FromStream(yell);
            // Reading the IamHere part after the common part still reports a yell.
            Assert.Equal(UdpPacketKind.Yell, KomadoCore.KmdUdpIamHere.FromStream(heard, yell).Common.KindIdentity);
            Assert.Equal(CommandTests.Id, heard.Uuid);
            Assert.Equal(301u, heard.Version);

            var reply = KomadoCore.KmdUdpCommon.FromStream(Written(KomadoCore.KmdUdpIamHere.MakeReply(CommandTests.Id).WriteStream));
            Assert.Equal(UdpPacketKind.Replay, reply.KindIdentity);
            // Identity can be set; with a foreign identity, KindIdentity throws rather than
            // reporting some kind.
            reply.Identity = Encoding.ASCII.GetBytes("XXXX");
            Assert.Throws<InvalidOperationException>(() => reply.KindIdentity);
        }
    }
}
