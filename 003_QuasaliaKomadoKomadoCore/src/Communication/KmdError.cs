/*
 * Represents the error packet: the common header followed by two 32-bit error values, 32+4+4 = 40
 * bytes. Header properties pass through to a wrapped KmdBase. FromStream either reads that header
 * itself or reuses one the caller has already read, as KmdTcpPacketMaker does after checking the
 * data type.
 */
using System;
using System.IO;

using Quasalia.Komado.KomadoCore.Properties;

namespace Quasalia.Komado.KomadoCore.Communication
{
    /// <summary>
    /// 制御エラーを通知するパケット、受信専用
    /// </summary>
    public class KmdError : IKmdTcpErrorPacket, IKmdDataPacket
    {
        /// <summary>
        /// パケットサイズ
        /// </summary>
        public const uint PACKET_SIZE = 40;

        private KmdBase kmdBase;

        private uint error1;
        private uint error2;
        /// <summary>
        /// パケットのタイプ識別
        /// </summary>
        public static readonly byte[] DataIdentify = PacketHelper.S2B(Resources.KMD_DATA_ERROR);

        /// <summary>
        /// エラー
        /// </summary>
        public KmdErrorCode Error1
        {
            get
            {
                // Only Error1 is validated: a value with no KmdErrorCode member throws
                // InvalidOperationException on read, while Error2 returns the raw number.
                if (!Enum.IsDefined(typeof(KmdErrorCode), (int)error1))
                {
                    throw new InvalidOperationException("Error code is not defined.");
                }
                return (KmdErrorCode)error1;
            }
            set { error1 = (uint)value; }
        }

        /// <summary>
        /// エラー
        /// </summary>
        public uint Error2
        {
            get { return error2; }
            set { error2 = value; }
        }


        /// <summary>
        /// パケット初期化
        /// </summary>
        public KmdError(Guid id)
        {
            kmdBase = new KmdBase(PACKET_SIZE, id, DataIdentify);
        }

        /// <summary>
        /// FromStream志向
        /// </summary>
        protected KmdError()
        {
            // This placeholder header is replaced by FromStream before the instance is returned.
            kmdBase = new KmdBase(PACKET_SIZE, Guid.Empty, DataIdentify);
        }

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
            // The two error values follow the header in this order, the same order FromStream
            // reads them.
            PacketHelper.WriteUInt32(s, error1);
            PacketHelper.WriteUInt32(s, error2);
        }

        /// <summary>
        /// ストリームから復元
        /// </summary>
        public static KmdError FromStream(Stream s, KmdBase bs)
        {
            KmdError readInstance = new KmdError();
            // With a null bs the header is read here; otherwise the stream must already sit just
            // past the header that bs came from.
            if (bs == null)
                readInstance.kmdBase = KmdBase.FromStream(s);
            else
                readInstance.kmdBase = bs;
            readInstance.error1 = PacketHelper.UInt32FromStream(s);
            readInstance.error2 = PacketHelper.UInt32FromStream(s);
            return readInstance;
        }
    }

}
