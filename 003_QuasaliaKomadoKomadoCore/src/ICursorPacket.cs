/*
 * Defines the cursor packet: a cursor identifier, its transfer rectangle, whether it is in range,
 * and which images follow, with separate byte sizes for the image and the mask.
 */
using System;
using System.Drawing;

namespace Quasalia.Komado.KomadoCore {
    public interface ICursorPacket : IKmdDataPacket {
        long CursorID {
            get;
            set;
        }
        Rectangle TransferRect {
            get;
            set;
        }
        CursorState State {
            get;
            set;
        }
        CursorImageKind ImageKind {
            get;
            set;
        }
        Size MaskSize {
            get;
            set;
        }
        UInt32 ImageSize {
            get;
            set;
        }
        UInt32 MaskImageSize {
            get;
            set;
        }
    }

    public enum CursorState {
        InRange = 0x1,
        OutRange = 0x2
    }

    /// <summary>
    /// Both equals PngOnly | MaskOnly, so each image can be tested as its own flag.
    /// </summary>
    [Flags]
    public enum CursorImageKind {
        PngOnly = 0x1,
        MaskOnly = 0x2,
        Both = 0x3
    }
}
