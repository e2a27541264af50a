/*
 * Carries an error report in a 40-byte packet: the 32-byte common header followed by two
 * big-endian 32-bit values, an error code and a value tied to it. The code is kept as a raw
 * number, so any value read from the stream is stored, and only the Error1 getter checks it
 * against KmdErrorCode. Base-header properties forward to the KmdBase instance.
 */
using System;
using Quasalia.Komado.KomadoCore.Properties;

namespace Quasalia.Komado.KomadoCore
{
    /// <summary>
    /// エラーパケットを表すクラス
    /// </summary>
    public class KmdError : IKmdTcpErrorPacket
    {
        #region メンバ変数、プロパティ等
        /// <summary>
        /// パケットサイズ
        /// </summary>
        public const uint PACKET_SIZE = 4*4 + 16 + 4*2;

        /// <summary>
        /// データ情報の基本部分
        /// </summary>
        private KmdBase kmdBase;

        /// <summary>
        /// エラーの種類
        /// </summary>
        private uint error1;

        /// <summary>
        /// エラーに関わる情報
        /// </summary>
        private uint error2;

        /// <summary>
        /// エラーの種類
        /// </summary>
        public KmdErrorCode Error1
        {
            get
            {
                // A code read from the stream that names no KmdErrorCode member makes this getter
                // throw InvalidOperationException instead of returning an undefined value; Error2
                // is returned without any check.
                if (!Enum.IsDefined(typeof(KmdErrorCode), (int) this.error1))
                {
                    throw new InvalidOperationException("Error code is not defined.");
                }
                return (KmdErrorCode)error1;
            }
            set { error1 = (uint) value; }
        }

        /// <summary>
        /// エラーに関わる情報
        /// </summary>
        public uint Error2
        {
            get { return error2; }
            set { error2 = value; }
        }

        /// <summary>
        /// パケットのシグネチャ
        /// </summary>
        public byte[] Identity
        {
            get { return kmdBase.Identity; }
            set { kmdBase.Identity = value; }
        }
        /// <summary>
        /// パケットのサイズ
        /// </summary>
        public uint HeaderSize
        {
            get { return kmdBase.HeaderSize; }
            set { kmdBase.HeaderSize = value; }
        }

        /// <summary>
        /// プロトコルバージョン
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
        /// データ種別
        /// </summary>
        public byte[] DataType
        {
            get { return kmdBase.DataType; }
            set { kmdBase.DataType = value; }
        }
        #endregion

        /// <summary>
        /// 外部公開用のコンストラクタ
        /// </summary>
        /// <param name="id">送信元UUID</param>
        public KmdError(Guid id)
        {
            // Unlike the container, cursor and retransmission packets, this keeps the version
            // KmdBase took from the resources.
            kmdBase = new KmdBase(PACKET_SIZE, id,DataIdentify);
        }

        /// <summary>
        /// フォーマッティング用のコンストラクタ
        /// </summary>
        protected KmdError()
        {
            // Builds a placeholder header with an empty GUID; FromStream replaces it with the
            // header it reads or receives.
            kmdBase = new KmdBase(PACKET_SIZE, Guid.Empty, DataIdentify);
        }

        /// <summary>
        /// データを指定したストリームに書き込む
        /// </summary>
        /// <param name="s">出力先ストリーム</param>
        public void WriteStream(System.IO.Stream s)
        {
            kmdBase.WriteStream(s);
            
            // Written in the order FromStream reads: the code first, then its related value.
            PacketHelper.WriteUInt32(s, error1);
            PacketHelper.WriteUInt32(s, error2);
        }

        /// <summary>
        /// 指定したストリームからデータを読み込む
        /// </summary>
        /// <param name="s">入力元ストリーム</param>
        /// <param name="bs">データ情報の基本部分</param>
        /// <returns>読み込んだデータ</returns>
        public static KmdError FromStream(System.IO.Stream s, KmdBase bs)
        {
            // When bs is given, the caller has already read the common header, and the stream must
            // be positioned at the error code.
            KmdError ret = new KmdError();
            if (bs == null)
            {
                ret.kmdBase = KmdBase.FromStream(s);
            }
            else
            {
                ret.kmdBase = bs;
            }
            ret.error1 = PacketHelper.UInt32FromStream(s);
            ret.error2 = PacketHelper.UInt32FromStream(s);
            return ret;
        }

        /// <summary>
        /// パケットの種類をバイト配列で表わしたもの
        /// </summary>
        public static readonly byte[] DataIdentify = PacketHelper.S2B(Resources.KMD_DATA_ERROR);
    }
}
