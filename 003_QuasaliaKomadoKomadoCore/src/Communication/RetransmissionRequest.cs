/*
 * Holds one retransmission request packet: a KmdBase header followed by a container data identity,
 * a container ID and a sequence count. The public constructor builds a fresh header from the UUID.
 * FromStream either reads the header itself or takes one the caller has already parsed, then reads
 * the body fields in the same order WriteStream writes them.
 */
using System;
using System.IO;
using Quasalia.Komado.KomadoCore.Properties;

namespace Quasalia.Komado.KomadoCore.Communication {
    public class RetransmissionRequest : IRetransmissionRequest {
        /// <summary>
        /// Passed to KmdBase as its first argument whenever a new request is built from a UUID.
        /// </summary>
        public const UInt32 PACKET_SIZE = 44;

        // Common
        private readonly KmdBase kmdBase;

        // Container Data
        private byte[] countainerDataIdentity;
        private UInt32 containerID;
        private UInt32 sequenceCount;

        // constructor
        private RetransmissionRequest(KmdBase kmdBase) {
            // Used only by FromStream, which supplies a header that has already been read.
            this.kmdBase = kmdBase;
        }
        public RetransmissionRequest(Guid uuid) {
            // DataIdentify is a static readonly field, so it is initialized before this
            // constructor can run.
            this.kmdBase = new KmdBase(PACKET_SIZE, uuid, DataIdentify);
        }

        // properties
        public byte[] CountainerDataIdentity {
            get {
                return this.countainerDataIdentity;
            }
            set {
                this.countainerDataIdentity = value;
            }
        }
        public UInt32 ContainerID {
            get {
                return this.containerID;
            }
            set {
                this.containerID = value;
            }
        }
        public UInt32 SequenceCount {
            get {
                return this.sequenceCount;
            }
            set {
                this.sequenceCount = value;
            }
        }

        // common
        public byte[] Identity {
            get {
                return this.kmdBase.Identity;
            }
            set {
                this.kmdBase.Identity = value;
            }
        }
        public UInt32 HeaderSize {
            get {
                return this.kmdBase.HeaderSize;
            }
            set {
                this.kmdBase.HeaderSize = value;
            }
        }
        public UInt32 Version {
            get {
                return this.kmdBase.Version;
            }
            set {
                this.kmdBase.Version = value;
            }
        }
        public Guid Uuid {
            get {
                return this.kmdBase.Uuid;
            }
            set {
                this.kmdBase.Uuid = value;
            }
        }
        public byte[] DataType {
            get {
                return this.kmdBase.DataType;
            }
            set {
                this.kmdBase.DataType = value;
            }
        }


        public void WriteStream(Stream s) {
            this.kmdBase.WriteStream(s);

            // The identity array must be set before writing. It is written at its full length
            // while FromStream reads back exactly 4 bytes, so only a 4-byte identity round-trips.
            s.Write(this.countainerDataIdentity, 0, this.countainerDataIdentity.Length);
            PacketHelper.WriteUInt32(s, this.containerID);
            PacketHelper.WriteUInt32(s, this.sequenceCount);
        }

        public static readonly byte[] DataIdentify = PacketHelper.S2B(Resources.KMD_DATA_RETRANSMISSION_REQ);

        public static RetransmissionRequest FromStream(Stream s, KmdBase bs) {
            RetransmissionRequest r = null;
            // A null header means the stream is still positioned at the header, so
            // KmdBase.FromStream consumes it first; otherwise the caller has already read it from
            // the stream.
            if (bs == null) {
                r = new RetransmissionRequest(KmdBase.FromStream(s));
            } else {
                r = new RetransmissionRequest(bs);
            }

            r.countainerDataIdentity = new byte[4];
            PacketHelper.ReadFully(s, r.countainerDataIdentity);

            r.containerID = PacketHelper.UInt32FromStream(s);

            r.SequenceCount = PacketHelper.UInt32FromStream(s);

            return r;
        }
    }
}
