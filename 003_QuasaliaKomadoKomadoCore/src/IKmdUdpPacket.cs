/*
 * Defines the common UDP header; unlike IKmdDataPacket it has no DataType and exposes a read-only
 * KindIdentity instead.
 */
using System;

namespace Quasalia.Komado.KomadoCore {
    public interface IKmdUdpPacket {
        UdpPacketKind KindIdentity {
            get;
        }

        byte[] Identity {
            get;
            set;
        }

        uint HeaderSize {
            get;
            set;
        }

        uint Version {
            get;
            set;
        }

        Guid Uuid {
            get;
            set;
        }
    }
}
