/*
 * Static entry point that creates display managers and exposes the packet identifier customizer
 * held by PacketUtilities. The default customizer loads its prefixes and IDs from string resources
 * once, in its constructor. After that it classifies byte buffers: a three-byte prefix picks a
 * fixed packet type, and a four-byte ID picks a yell or reply name-resolution packet.
 */
using System;
using System.Linq;
using Quasalia.Komado.KomadoCore.Communication;

namespace Quasalia.Komado.KomadoCore
{
    public static class Manager
    {
        /// <summary>
        /// パケット識別子を管理するクラスを差し替える
        /// </summary>
        public static IPacketIdentifierCustomizer PacketIdentifierCustomizer 
        {
            set
            {
                // Setting this replaces the customizer stored in PacketUtilities, so the change
                // applies to every user of PacketUtilities and not only to callers that go through
                // Manager.
                PacketUtilities.PacketIdentifierCustomizer = value;
            }
            
            get
            {
                return PacketUtilities.PacketIdentifierCustomizer;
            }
        }
        /// <summary>
        /// ディスプレイを管理するクラスを作る
        /// </summary>
        public static IDisplayManager MakeDisplayManager()
        {
            return new DisplayManager();
        }

        /// <summary>
        /// 標準のパケット定義
        /// </summary>
        public static readonly IPacketIdentifierCustomizer DefaultPacketIdentifierCustomizer = new DefaultPacketCustomizer();

        private class DefaultPacketCustomizer : IPacketIdentifierCustomizer
        {
            readonly byte[] NameResolvePrefix;
            readonly byte[] DataPrefix;
            readonly byte[] YellID;
            readonly byte[] ReplayID;
            readonly byte[] PacketID;

            public DefaultPacketCustomizer()
            {
                NameResolvePrefix = PacketHelper.S2B(Properties.Resources.KMD_NAME_RESOLVE_PREFIX);
                DataPrefix = PacketHelper.S2B(Properties.Resources.KMD_DATA_PREFIX);
                YellID = PacketHelper.S2B(Properties.Resources.KMD_YELL_ID);
                ReplayID = PacketHelper.S2B(Properties.Resources.KMD_REPLY_ID);
                PacketID = PacketHelper.S2B(Properties.Resources.KMD_HEADER_ID);
            }

            public FixedPacketType CheckFixedPacket(byte[] bytes, int offset)
            {
                // Three bytes are needed from the offset. For example, a length of 5 with offset 3
                // fails because 5 < 6, and an ArgumentException is thrown before the copy.
                if (bytes.Length < offset + 3) throw new ArgumentException();
                byte[] b = new byte[3];
                Buffer.BlockCopy(bytes, offset, b, 0, 3);
                // SequenceEqual also compares lengths, so a match requires the resource-derived
                // prefix to be exactly three bytes long.
                if (b.SequenceEqual(NameResolvePrefix))
                {
                    return FixedPacketType.NameResolution;
                }
                else if (b.SequenceEqual(DataPrefix))
                {
                    return FixedPacketType.Data;
                }
                else
                {
                    // An unknown prefix returns Undefined, whereas CheckNameResolvePacket throws
                    // on an unknown ID.
                    return FixedPacketType.Undefined;
                }
            }

            public UdpPacketKind CheckNameResolvePacket(byte[] bytes, int offset)
            {
                if (bytes.Length < offset + 4) throw new ArgumentException();
                byte[] b = new byte[4];
                Buffer.BlockCopy(bytes, offset, b, 0, 4);
                if (b.SequenceEqual(YellID))
                {
                    return UdpPacketKind.Yell;
                }
                else if (b.SequenceEqual(ReplayID))
                {
                    return UdpPacketKind.Replay;
                }
                else
                {
                    // An ID that matches neither yell nor reply throws InvalidOperationException,
                    // so callers must be ready to handle it.
                    throw new InvalidOperationException();
                }
            }

            public byte[] PacketDataID => PacketID;

            public byte[] PacketYellID => YellID;

            public byte[] PacketReplayID => ReplayID;
        }
    }
}
