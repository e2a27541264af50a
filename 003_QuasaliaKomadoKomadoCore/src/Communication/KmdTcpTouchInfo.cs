/*
 * Exchanges touch support information: the common header followed by availability, capability and
 * current touch mode, each written as a 32-bit unsigned value, 32+12 = 44 bytes. The first
 * FromStream overload settles where the header comes from. The second reads the three values into
 * a given instance, so it can also refill an existing object. Header properties pass through to
 * the wrapped KmdBase.
 */
using System;
using System.IO;

using Quasalia.Komado.KomadoCore.Properties;

namespace Quasalia.Komado.KomadoCore.Communication
{
    /// <summary>
    /// TouchInfo交換用パケット
    /// </summary>
    public class KmdTcpTouchInfo : IKmdTcpTouchInfo
    {
        /// <summary>
        /// 固定パケットサイズ
        /// </summary>
        public const uint PACKET_SIZE = 44;

        private KmdBase kmdBase;

        /// <summary>
        /// パケット生成
        /// </summary>
        /// <param name="id">Uuid</param>
        public KmdTcpTouchInfo(Guid id)
        {
            // The header is tagged with the touch info data type, so a reader can tell this packet
            // apart by its DataType.
            kmdBase = new KmdBase(PACKET_SIZE, id, DataIdentify);
        }

        /// <summary>
        /// FromStream専用
        /// </summary>
        protected KmdTcpTouchInfo()
        {
            kmdBase = new KmdBase(PACKET_SIZE, Guid.Empty, DataIdentify);
        }

        #region プロパティ
        /// <summary>
        /// タッチ可能情報
        /// </summary>
        public TouchAvailability TouchAvailability { get; set; }

        /// <summary>
        /// タッチ機能情報
        /// </summary>
        public TouchCapability TouchCapability { get; set; }

        /// <summary>
        /// タッチ状態
        /// </summary>
        public TouchMode TouchStatus { get; set; }

        #endregion

        #region IKmdDataPacket メンバ

        /// <summary>
        /// 識別
        /// </summary>
        public byte[] Identity
        {
            get { return kmdBase.Identity; }
            set { kmdBase.Identity = value; }
        }

        /// <summary>
        /// ヘッダサイズ
        /// </summary>
        public UInt32 HeaderSize
        {
            get { return kmdBase.HeaderSize; }
            set { kmdBase.HeaderSize = value; }
        }

        /// <summary>
        /// バージョン
        /// </summary>
        public UInt32 Version
        {
            get { return kmdBase.Version; }
            set { kmdBase.Version = value; }
        }

        /// <summary>
        /// UUID
        /// </summary>
        public Guid Uuid
        {
            get { return kmdBase.Uuid; }
            set { kmdBase.Uuid = value; }
        }

        /// <summary>
        /// データタイプ
        /// </summary>
        public byte[] DataType
        {
            get { return kmdBase.DataType; }
            set { kmdBase.DataType = value; }
        }

        /// <summary>
        /// パケット型
        /// </summary>
        public void WriteStream(Stream s)
        {
            kmdBase.WriteStream(s);
            // Availability, capability and mode are written in this order and read back in the
            // same order by the second FromStream.
            PacketHelper.WriteUInt32(s, (UInt32)TouchAvailability);
            PacketHelper.WriteUInt32(s, (UInt32)TouchCapability);
            PacketHelper.WriteUInt32(s, (UInt32)TouchStatus);
        }

        /// <summary>
        /// ストリームから復元
        /// </summary>
        public static KmdTcpTouchInfo FromStream(Stream s, KmdBase bs)
        {
            KmdTcpTouchInfo readInstance = new KmdTcpTouchInfo();
            // A null bs makes this read the header; otherwise the stream must already sit after
            // it.
            if (bs == null)
            {
                readInstance.kmdBase = KmdBase.FromStream(s);
            }
            else
            {
                readInstance.kmdBase = bs;
            }
            // Reading the three values is left to the overload below, which fills the instance in
            // place.
            return FromStream(s, readInstance);
        }

        /// <summary>
        /// ストリームから復元
        /// </summary>
        public static KmdTcpTouchInfo FromStream(Stream s, KmdTcpTouchInfo that)
        {
            // The casts do not check whether the values are defined in the enums.
            that.TouchAvailability = (TouchAvailability)PacketHelper.UInt32FromStream(s);
            that.TouchCapability = (TouchCapability)PacketHelper.UInt32FromStream(s);
            that.TouchStatus = (TouchMode)PacketHelper.UInt32FromStream(s);
            return that;
        }

        #endregion

        /// <summary>
        /// パケットのタイプ識別
        /// </summary>
        public static readonly byte[] DataIdentify = PacketHelper.S2B(Resources.KMD_DATA_TOUCH_INFO);
    }
}
