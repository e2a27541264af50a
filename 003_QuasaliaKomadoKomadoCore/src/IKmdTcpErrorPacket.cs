/*
 * Defines an error packet carrying a KmdErrorCode plus a second unsigned value.
 */
using System;

namespace Quasalia.Komado.KomadoCore {
    public interface IKmdTcpErrorPacket : IKmdDataPacket {
        KmdErrorCode Error1 {
            get;
            set;
        }

        UInt32 Error2 {
            get;
            set;
        }
    }

    public enum KmdErrorCode {
        NoError  = 0,

        FailedCommandParse   = 1,
        UndefinedCommand     = 2,
        UnknownVersion       = 3,
        UnknownCodec         = 4,
        InvalidImageRectangle= 5,

        /// <summary>
        /// Codes are grouped by range: small values for request parsing and validation, 1001 for
        /// getting the image, 10001 otherwise.
        /// </summary>
        FailedToGetImage     = 1001,
        OtherError           = 10001

    }
}
