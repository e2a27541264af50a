/*
 * Describes a packet that carries one slice of a larger container payload: the slice's Offset and
 * Size within TotalSize, its SequenceIndex among SequenceCount pieces, and the container and
 * request it belongs to.
 */
using System;

namespace Quasalia.Komado.KomadoCore {
    public interface IContainerPacket : IKmdDataPacket {
        byte[] CountainerDataIdentity {
            get;
            set;
        }

        UInt32 ContainerID {
            get;
            set;
        }

        UInt32 Offset {
            get;
            set;
        }

        UInt32 RequiestID {
            get;
            set;
        }

        UInt32 SequenceIndex {
            get;
            set;
        }

        UInt32 SequenceCount {
            get;
            set;
        }

        UInt32 Size {
            get;
            set;
        }

        UInt32 TotalSize {
            get;
            set;
        }
    }
}
