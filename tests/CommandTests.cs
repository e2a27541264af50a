/*
 * Checks the text command lines of the Communication namespace. Each command kind is turned to
 * bytes and parsed back through CommandMaker with every field intact. Hand-written lines get
 * defaults for absent keys, and malformed lines raise exceptions. The using aliases pin
 * CommandKind, CommandMaker, GetCommand and IKomadoCommand to Communication because KomadoCore has
 * types of the same names. The last test reaches those KomadoCore types by their full names as the
 * legacy format.
 */
using System;
using System.Drawing;
using Quasalia.Komado.KomadoCore;
using Quasalia.Komado.KomadoCore.Communication;
using Xunit;
using CommandKind = Quasalia.Komado.KomadoCore.Communication.CommandKind;
using CommandMaker = Quasalia.Komado.KomadoCore.Communication.CommandMaker;
using GetCommand = Quasalia.Komado.KomadoCore.Communication.GetCommand;
using IKomadoCommand = Quasalia.Komado.KomadoCore.Communication.IKomadoCommand;

namespace Quasalia.Komado.Tests
{
    public class CommandTests
    {
        /// <summary>
        /// A fixed UUID shared with DiscoveryAndChopperTests, so each parsed or written Uuid can be
        /// compared with a known value.
        /// </summary>
        internal static readonly Guid Id = new Guid("0f8fad5b-d9cb-469f-a165-70867728950e");

        /// <summary>
        /// Serializes the command, parses the whole byte line from offset 0 and casts it to T, so a
        /// command that comes back as another kind fails with InvalidCastException.
        /// </summary>
        internal static T Reparse<T>(IKomadoCommand cmd)
        {
            byte[] line = cmd.ToBytes();
            return (T)CommandMaker.FromBytes(line, 0, line.Length);
        }

        [Fact]
        public void EveryCommandComesBackThroughCommandMaker()
        {
            // Each field is set away from its default, with CursorFlag and ImageFlag false because
            // those default to true, so a field that the writer or the parser drops shows up as a
            // mismatch.
            var get = Reparse<GetCommand>(new GetCommand(301, Id)
            {
                Codec = CodecKind.JPG, Rect = new Rectangle(10, 20, 30, 40), CursorFlag = false,
                ViewRect = new Rectangle(0, 0, 800, 600), KeyCode = new byte[] { 0x0A, 0xFF }, RequestID = 9,
                WholeFlag = true, ImageFlag = false, RequsetNameFlag = true, DeviceName = "pad",
                PlatformName = Platform.Android, PlatformVersion = "9", DeviceKomadoType = KomadoType.Komado2,
                KomadoVersion = "3.1", Burst = true, TouchInfo = true, ProductCode = new byte[] { 1, 2 }, SplitImageFlag = true, CursorTcpFlag = true,
            });
            Assert.Equal(CommandKind.Get, get.Kind);
            // The version is kept as an integer; 301 goes with VER=3.1 on the wire, as the PACKET
            // line below shows.
            Assert.Equal(301, get.Version);
            Assert.Equal(Id, get.Uuid);
            Assert.Equal(CodecKind.JPG, get.Codec);
            Assert.Equal(new Rectangle(10, 20, 30, 40), get.Rect);
            Assert.False(get.CursorFlag);
            Assert.Equal(new Rectangle(0, 0, 800, 600), get.ViewRect);
            Assert.Equal(new byte[] { 0x0A, 0xFF }, get.KeyCode);
            Assert.Equal(9u, get.RequestID);
            Assert.True(get.WholeFlag);
            Assert.False(get.ImageFlag);
            Assert.True(get.RequsetNameFlag);
            Assert.Equal("pad", get.DeviceName);
            Assert.Equal(Platform.Android, get.PlatformName);
            Assert.Equal("9", get.PlatformVersion);
            Assert.Equal(KomadoType.Komado2, get.DeviceKomadoType);
            Assert.Equal("3.1", get.KomadoVersion);
            Assert.True(get.Burst);
            Assert.True(get.TouchInfo);
            Assert.Equal(new byte[] { 1, 2 }, get.ProductCode);
            Assert.True(get.SplitImageFlag);
            Assert.True(get.CursorTcpFlag);

            var hello = Reparse<HelloCommand>(new HelloCommand(205, Id));
            Assert.Equal(CommandKind.Hello, hello.Kind);
            Assert.Equal(205, hello.Version);
            Assert.Equal(Id, hello.Uuid);

            // The Base64 of these bytes holds '+' and '/', which travel in the URL-safe form.
            byte[] data = { 0xFB, 0xFF, 0xBF, 0x00 };
            string base64 = Convert.ToBase64String(data).Replace('+', '-').Replace('/', '_');
            // The hand-written line must parse to a command that serializes exactly like one built
            // in code from the raw bytes, so the URL-safe text has to decode to the same data.
            var sent = (PacketCommand)CommandMaker.FromString("PACKET/VER=3.1/UUID=" + Id + "/TYPE=MTCH/DATA=" + base64 + "\r\n");
            Assert.Equal(sent.ToBytes(), new PacketCommand(301, Id) { Type = "MTCH", Data = data }.ToBytes());
            var packet = Reparse<PacketCommand>(sent);
            Assert.Equal(CommandKind.Packet, packet.Kind);
            Assert.Equal(301, packet.Version);
            Assert.Equal("MTCH", packet.Type);
            Assert.Equal(data, packet.Data);

            // A disconnect has no kind of its own and reports Notify; its cause has to survive the
            // round trip.
            var disconnect = Reparse<DisconnectCommand>(new DisconnectCommand(301, Id, DisconnectCommand.DisconnectCause.Pause));
            Assert.Equal(CommandKind.Notify, disconnect.Kind);
            Assert.Equal(301, disconnect.Version);
            Assert.Equal(Id, disconnect.Uuid);
            Assert.Equal(DisconnectCommand.DisconnectCause.Pause, disconnect.Cause);
        }

        [Fact]
        public void HandWrittenGetTakesTheDefaults()
        {
            // A 2.5 line carrying only the keys a GET needs, plus a device name and an unknown
            // Komado type; VER=2.5 becomes 205.
            var get = (GetCommand)CommandMaker.FromString("GET/VER=2.5/UUID=" + Id + "/CODEC=PNG/DEVICE_NAME=a%20b/KOMADO_TYPE=Nope\r\n");
            Assert.Equal(205, get.Version);
            Assert.Equal(CodecKind.PNG, get.Codec);
            Assert.Equal(Rectangle.Empty, get.Rect);
            // Absent flags take these defaults: cursor and image on, whole off. An absent key code
            // is an empty array, not null, since Assert.Empty needs a collection.
            Assert.True(get.CursorFlag);
            Assert.True(get.ImageFlag);
            Assert.False(get.WholeFlag);
            Assert.Empty(get.KeyCode);
            Assert.Equal(Platform.Undefined, get.PlatformName);
            // Before 3.1 the device name is taken as sent; an unknown Komado type becomes Other.
            Assert.Equal("a%20b", get.DeviceName);
            Assert.Equal(KomadoType.Other, get.DeviceKomadoType);

            // From 3.1 on, %20 in the device name is decoded to a space, lowercase ios becomes
            // iOS, and a REQUEST_ID that is not a number gives 0 rather than an error.
            get = (GetCommand)CommandMaker.FromString("GET/VER=3.1/UUID=" + Id + "/CODEC=RAW/DEVICE_NAME=a%20b/PLATFORM_NAME=ios/REQUEST_ID=x\r\n");
            Assert.Equal("a b", get.DeviceName);
            Assert.Equal(Platform.iOS, get.PlatformName);
            Assert.Equal(0u, get.RequestID);
        }

        [Fact]
        public void MalformedLinesAreRejected()
        {
            string uuid = "/UUID=" + Id;
            // Each line breaks one rule, in order: no trailing CRLF, an unknown verb, a version
            // without a minor part, no UUID, a GET without CODEC, a RECT of three numbers, and a
            // PACKET without TYPE.
            Assert.Throws<FormatException>(() => CommandMaker.FromString("GET/VER=3.1" + uuid + "/CODEC=PNG"));
            Assert.Throws<FormatException>(() => CommandMaker.FromString("PUT/VER=3.1" + uuid + "\r\n"));
            Assert.Throws<FormatException>(() => CommandMaker.FromString("GET/VER=3" + uuid + "/CODEC=PNG\r\n"));
            Assert.Throws<FormatException>(() => CommandMaker.FromString("GET/VER=3.1/CODEC=PNG\r\n"));
            Assert.Throws<FormatException>(() => CommandMaker.FromString("GET/VER=3.1" + uuid + "\r\n"));
            Assert.Throws<FormatException>(() => CommandMaker.FromString("GET/VER=3.1" + uuid + "/CODEC=PNG/RECT=1,2,3\r\n"));
            Assert.Throws<FormatException>(() => CommandMaker.FromString("PACKET/VER=3.1" + uuid + "/DATA=AA==\r\n"));
            // A key given twice raises ArgumentException rather than FormatException.
            Assert.Throws<ArgumentException>(() => CommandMaker.FromString("HELLO/VER=3.1" + uuid + uuid + "\r\n"));
            byte[] line = { (byte)'\r', (byte)'\n' };
            // The byte range is checked before parsing: an empty range at the very end, or offset
            // 1 with length 2 in a two-byte array, is out of range.
            Assert.Throws<ArgumentOutOfRangeException>(() => CommandMaker.FromBytes(line, 2, 0));
            Assert.Throws<ArgumentOutOfRangeException>(() => CommandMaker.FromBytes(line, 1, 2));
            // A lone LF lies within range but is no command line.
            Assert.Throws<FormatException>(() => CommandMaker.FromBytes(line, 1, 1));
        }

        [Fact]
        public void LegacyGetComesBackThroughItsCommandMaker()
        {
            // The legacy GetCommand takes codec, rectangle, cursor flag and request id in its
            // constructor, here with version 201.
            var sent = new KomadoCore.GetCommand(201, Id, CodecKind.RGB565, new Rectangle(1, 2, 3, 4), false, 7);
            byte[] line = sent.ToBytes();
            var get = (KomadoCore.GetCommand)KomadoCore.CommandMaker.FromBytes(line, 0, line.Length);
            Assert.Equal(KomadoCore.CommandKind.Get, get.Kind);
            Assert.Equal(201, get.Version);
            Assert.Equal(Id, get.Uuid);
            Assert.Equal(CodecKind.RGB565, get.Codec);
            Assert.Equal(new Rectangle(1, 2, 3, 4), get.Rect);
            Assert.False(get.CursorFlag);
            Assert.Equal(7u, get.RequestID);

            // The legacy maker rejects a HELLO line, and a GET that has no VER key.
            Assert.Throws<FormatException>(() => KomadoCore.CommandMaker.FromString("HELLO/VER=2.0/UUID=" + Id + "\r\n"));
            Assert.Throws<FormatException>(() => KomadoCore.CommandMaker.FromString("GET/UUID=" + Id + "/CODEC=PNG\r\n"));
        }
    }
}
