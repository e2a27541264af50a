/*
 * Builds, writes and reads the fixed 28-byte UDP header: 4 identity bytes, header size, version
 * and a Guid. KmdUdpCommon holds these fields and classifies the identity as yell or reply.
 * KmdUdpIamHere wraps one such header with no payload, created either by MakeYell or MakeReply for
 * sending, or around a header already parsed by KmdUdpCommon.FromStream.
 */
using System;
using System.IO;
using System.Linq;
using Quasalia.Komado.KomadoCore.Properties;

namespace Quasalia.Komado.KomadoCore {
    public class KmdUdpCommon : IKmdUdpPacket {
        /// <summary>
        /// 4 identity + 4 header size + 4 version + 16 Guid bytes, matching WriteStream.
        /// </summary>
        public const UInt32 PACKET_SIZE = 28;
        byte[] identity;
        UInt32 headerSize;
        UInt32 version;
        Guid uuid = Guid.Empty;
        
        /// <summary>
        /// Leaves the fields at their defaults for FromStream to fill.
        /// </summary>
        protected KmdUdpCommon() {
        }

        public KmdUdpCommon(byte[] udpID, Guid id) {
            this.identity = udpID;
            this.headerSize = PACKET_SIZE;
            this.version = PacketHelper.Version;
            this.uuid = id;
        }

        public void WriteStream(Stream s) {
            // Writes the identity at whatever length it has, while FromStream reads exactly 4, so
            // only a 4-byte identity round-trips within PACKET_SIZE.
            s.Write(this.identity, 0, this.identity.Length); //4
            PacketHelper.WriteUInt32(s, this.headerSize); //4
            PacketHelper.WriteUInt32(s, this.version); //4
            PacketHelper.WriteGuid(s, this.uuid); //16
        }

        /// <summary>
        /// Reads the fields in the same order WriteStream writes them; the stream must be
        /// positioned at the start of a header.
        /// </summary>
        public static KmdUdpCommon FromStream(Stream s) {
            KmdUdpCommon result = new KmdUdpCommon();
            result.identity = new byte[4];
            s.Read(result.identity, 0, 4);
            result.headerSize = PacketHelper.UInt32FromStream(s);
            result.version = PacketHelper.UInt32FromStream(s);
            result.uuid = PacketHelper.GuidFromStream(s);
            return result;
        }

        public UdpPacketKind KindIdentity {
            get {
                if (this.identity.SequenceEqual(PacketHelper.S2B(Resources.KMD_YELL_ID))) {
                    return UdpPacketKind.Yell;
                }
                if (this.identity.SequenceEqual(PacketHelper.S2B(Resources.KMD_REPLY_ID))) {
                    return UdpPacketKind.Replay;
                }
                // An identity matching neither resource value has no kind, so the getter throws
                // rather than returning a default.
                throw new InvalidOperationException();
            }
        }
        
        #region プロパティ
        public byte[] Identity {
            get { return identity; }
            set { identity = value; }
        }

        public UInt32 HeaderSize {
            get { return headerSize; }
            set { headerSize = value; }
        }

        public UInt32 Version {
            get { return version; }
            set { version = value; }
        }

        public Guid Uuid {
            get { return uuid; }
            set { uuid = value; }
        }
        #endregion
    }

    public class KmdUdpIamHere {
        private readonly KmdUdpCommon kmdUdpCommon;

        private KmdUdpIamHere(KmdUdpCommon kmdUdpBase) {
            this.kmdUdpCommon = kmdUdpBase;
        }

        public IKmdUdpPacket Common {
            get {
                return this.kmdUdpCommon;
            }
        }

        public void WriteStream(Stream s) {
            this.kmdUdpCommon.WriteStream(s);
        }

        /// <summary>
        /// The header carries no body, so the stream is not read; the already-parsed common header
        /// is simply wrapped.
        /// </summary>
        public static KmdUdpIamHere FromStream(KmdUdpCommon common, Stream s) {
            return new KmdUdpIamHere(common);
        }

        public static KmdUdpIamHere MakeYell(Guid id) {
            return
                new KmdUdpIamHere(new KmdUdpCommon(PacketHelper.S2B(Resources.KMD_YELL_ID),
                                                   id));
        }

        public static KmdUdpIamHere MakeReply(Guid id) {
            return
                new KmdUdpIamHere(new KmdUdpCommon(PacketHelper.S2B(Resources.KMD_REPLY_ID),
                                                   id));
        }
    }
}
