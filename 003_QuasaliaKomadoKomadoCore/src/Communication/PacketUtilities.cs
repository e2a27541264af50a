/*
 * Routes packet identification through a replaceable IPacketIdentifierCustomizer. The packet
 * checks and the data, yell and reply identity bytes are all read from whichever customizer is set
 * at the moment of the call, starting with Manager.DefaultPacketIdentifierCustomizer.
 * CheckDataType sorts a data packet's DataType bytes into multi-touch, keyboard or undefined by
 * comparing them with tags built once from resource strings.
 */
using System.Linq;

using Quasalia.Komado.KomadoCore.Properties;

namespace Quasalia.Komado.KomadoCore.Communication
{
    /// <summary>
    /// パケット扱いに便利なユーティリティメソッド群
    /// </summary>
    public static class PacketUtilities
    {
        /// <summary>
        /// DataTypeの同定に使います。
        /// </summary>
        private static readonly byte[] dataMtouchID;
        /// <summary>
        /// DataTypeの同定に使います。
        /// </summary>
        private static readonly byte[] dataKeyboardID;
        /// <summary>
        /// パケットの種類の同定（カスタマイズ可能）に使います。
        /// </summary>
        public static IPacketIdentifierCustomizer PacketIdentifierCustomizer
        {
            get;
            set;
        }

        /// <summary>
        /// The static constructor runs before the first use of the class; setting
        /// PacketIdentifierCustomizer later changes every call made after it, including the
        /// identity new KmdBase headers receive.
        /// </summary>
        static PacketUtilities()
        {
            //インスタンスの作ろう
            PacketIdentifierCustomizer = Manager.DefaultPacketIdentifierCustomizer;
            // The tags are built once here, so a change to the resources after the class is first
            // used is not picked up.
            dataMtouchID = PacketHelper.S2B(Resources.KMD_DATA_MTOUCH);
            dataKeyboardID = PacketHelper.S2B(Resources.KMD_DATA_KBD);
        }

        /// <summary>
        /// byteで表現されたパケットの種類を同定します。
        /// </summary>
        /// <param name="bytes">パケットのバイトデータ</param>
        /// <param name="offset">先頭バイトからの開始位置</param>
        /// <returns>種類定数</returns>
        public static FixedPacketType CheckPacket(byte[] bytes, int offset)
        {
            return PacketIdentifierCustomizer.CheckFixedPacket(bytes, offset);
        }

        public static UdpPacketKind CheckNameResolvePacket(byte[] bytes, int offset)
        {
            return PacketIdentifierCustomizer.CheckNameResolvePacket(bytes, offset);
        }

        public static byte[] PacketDataID
        {
            get
            {
                // Each read asks the current customizer, so KmdBase's public constructor stamps
                // whatever ID is in force when the packet is created.
                return PacketIdentifierCustomizer.PacketDataID;
            }
        }

        public static byte[] PacketYellID
        {
            get
            {
                return PacketIdentifierCustomizer.PacketYellID;
            }
        }

        public static byte[] PacketReplayID
        {
            get
            {
                return PacketIdentifierCustomizer.PacketReplayID;
            }
        }

        /// <summary>
        /// パケットのDataType内包フィールドを判定し、種類を返す
        /// </summary>
        public enum DataType
        {
            /// <summary>
            /// 存在しない / 未定義
            /// </summary>
            Undefined,
            /// <summary>
            /// マルチタッチパケット
            /// </summary>
            MultiTouch,
            /// <summary>
            /// キーボードパケット
            /// </summary>
            Keyboard,
        }
        
        /// <summary>
        /// パケットの種類を返す。
        /// </summary>
        public static DataType CheckDataType(IKmdDataPacket data)
        {
            // SequenceEqual needs the same length and the same bytes in order, so any other tag,
            // including image or error, yields Undefined.
            if (data.DataType.SequenceEqual(dataMtouchID))
                return DataType.MultiTouch;
            else if (data.DataType.SequenceEqual(dataKeyboardID))
                return DataType.Keyboard;
            else
                return DataType.Undefined;
        }
    }
}
