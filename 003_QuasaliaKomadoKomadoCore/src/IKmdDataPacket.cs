/*
 * Declares the header every data packet shares (identity, header size, version, Uuid and a
 * data-type tag) plus WriteStream, and a retransmission request naming a container and sequence
 * count.
 */
using System;
using System.IO;

namespace Quasalia.Komado.KomadoCore {
    public interface IKmdDataPacket {
        byte[] Identity {
            get;
            set;
        }
        UInt32 HeaderSize {
            get;
            set;
        }
        UInt32 Version {
            get;
            set;
        }
        Guid Uuid {
            get;
            set;
        }
        /// <summary>
        /// KmdTcpPacketMaker compares these bytes to pick the packet reader.
        /// </summary>
        byte[] DataType {
            get;
            set;
        }
        void WriteStream(Stream s);
    }
    
    public interface IRetransmissionRequest : IKmdDataPacket {
        byte[] CountainerDataIdentity {
            get;
            set;
        }

        UInt32 ContainerID {
            get;
            set;
        }

        UInt32 SequenceCount {
            get;
            set;
        }
    }
}
