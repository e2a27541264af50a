/*
 * Defines the image packet header: frame number, codec, the rectangle the image covers, colour
 * depth, encoded byte size and full screen size.
 */
using System;
using System.Drawing;

namespace Quasalia.Komado.KomadoCore {
    public interface IKmdTcpImagePacket : IKmdDataPacket {
        UInt32 FrameID {
            get;
            set;
        }

        CodecKind CodecID {
            get;
            set;
        }

        Rectangle TransferRect {
            get;
            set;
        }

        UInt32 ColorDepth {
            get;
            set;
        }

        UInt32 ImageSize {
            get;
            set;
        }

        Size ScreenSize {
            get;
            set;
        }
    }
}
