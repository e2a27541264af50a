/*
 * Represents an image packet: a KMD header of size 108 with the image identifier, followed by a
 * request ID, a codec, four rectangles and the image byte size. It is built to be extended.
 * WriteStream is virtual, a protected constructor accepts a prepared header, and a second
 * FromStream overload fills an existing instance. This lets KmdImageVer31 write and read these
 * fields first and then append its own, so changing the field order here also changes the subclass
 * layout.
 */
using System;
using System.Drawing;
using System.IO;

namespace Quasalia.Komado.KomadoCore.Communication
{
    /// <summary>
    /// Ver3.0「以上」の画像パケット
    /// </summary>
    public class KmdImageVer3 : IKmdTcpImagePacketVer3
    {
        /// <summary>
        /// データサイズ
        /// </summary>
        public const uint PACKET_SIZE = 108;

        /// <summary>
        /// KMDベースクラス
        /// </summary>
        private KmdBase kmdBase;

        /// <summary>
        /// データ種別
        /// </summary>
        public static readonly byte[] DataIdentify = PacketHelper.S2B(Quasalia.Komado.KomadoCore.Properties.Resources.KMD_DATA_IMAGE2);

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="id">UUID</param>
        public KmdImageVer3(Guid id)
            : base()
        {
            // The header records size 108 with the image identifier.
            this.kmdBase = new KmdBase(PACKET_SIZE, id, DataIdentify);
        }

        /// <summary>
        /// デフォルトコンストラクタ
        /// </summary>
        protected KmdImageVer3()
            : base()
        {
            // A placeholder header with an empty sender ID, which the first FromStream overload
            // replaces.
            this.kmdBase = new KmdBase(PACKET_SIZE, Guid.Empty, DataIdentify);
        }

        /// <summary>
        /// KmdBaseを指定するコンストラクタ
        /// </summary>
        /// <param name="kmdBase">KmdBaseクラスのインスタンス</param>
        protected KmdImageVer3(KmdBase kmdBase)
            : base()
        {
            // Lets a subclass supply a header with its own size and identifier instead of the ones
            // set here.
            this.kmdBase = kmdBase;
        }

        #region IKmdTcpImagePacketVer3インターフェースの実装

        /// <summary>
        /// リクエスト番号
        /// </summary>
        public UInt32 RequestID { get; set; }

        /// <summary>
        /// コーデック種別
        /// </summary>
        public CodecKind CodecID { get; set; }

        /// <summary>
        /// スクリーンの範囲
        /// </summary>
        public Rectangle ScreenRect { get; set; }

        /// <summary>
        /// 転送対象の矩形
        /// </summary>
        public Rectangle TransferRect { get; set; }

        /// <summary>
        /// 転送矩形の元矩形
        /// </summary>
        public Rectangle OriginalRect { get; set; }

        /// <summary>
        /// 表示領域
        /// </summary>
        public Rectangle ViewRect { get; set; }

        /// <summary>
        /// 画像のバイトサイズ
        /// </summary>
        public UInt32 ImageSize { get; set; }

        #endregion

        /// <summary>
        /// パケットデータをストリームに書き出す
        /// </summary>
        /// <param name="s">書き込み先</param>
        public virtual void WriteStream(Stream s)
        {
            // The order is header, request ID, codec number, then the screen, transfer, original
            // and view rectangles, and last the image size. Both FromStream overloads depend on
            // this order.
            this.kmdBase.WriteStream(s);
            PacketHelper.WriteUInt32(s, this.RequestID);
            PacketHelper.WriteUInt32(s, (uint) this.CodecID);
            PacketHelper.WriteRectangle(s, this.ScreenRect);
            PacketHelper.WriteRectangle(s, this.TransferRect);
            PacketHelper.WriteRectangle(s, this.OriginalRect);
            PacketHelper.WriteRectangle(s, this.ViewRect);
            PacketHelper.WriteUInt32(s, this.ImageSize);
        }

        /// <summary>
        /// ストリームからKmdImageVer3を作成する。
        /// </summary>
        /// <param name="s">ストリーム</param>
        /// <param name="bs">KmdBase</param>
        /// <returns>KmdImageVer3クラスのインスタンス</returns>
        public static KmdImageVer3 FromStream(Stream s, KmdBase bs)
        {
            KmdImageVer3 result = new KmdImageVer3();
            // A null bs reads the header from the stream first. Otherwise the stream must already
            // be past it.
            if (bs == null)
            {
                result.kmdBase = KmdBase.FromStream(s);
            }
            else
            {
                result.kmdBase = bs;
            }

            // The body is read by the shared overload below, the same one the subclass calls.
            return FromStream(s, result);
        }

        /// <summary>
        /// ストリームから読み込んだ値を指定したインスタンスに設定する。
        /// </summary>
        /// <param name="s">ストリーム</param>
        /// <param name="that">設定先のインスタンス</param>
        /// <returns>設定したインスタンス</returns>
        public static KmdImageVer3 FromStream(Stream s, KmdImageVer3 that)
        {
            // Only body fields are read and the instance's header is left as it is, so a caller
            // passing its own instance must set the header beforehand.
            that.RequestID = PacketHelper.UInt32FromStream(s);
            // The codec number is cast without a range check, so an unknown value is kept as it
            // is.
            that.CodecID = (CodecKind)PacketHelper.UInt32FromStream(s);
            that.ScreenRect = PacketHelper.RectFromStream(s);
            that.TransferRect = PacketHelper.RectFromStream(s);
            that.OriginalRect = PacketHelper.RectFromStream(s);
            that.ViewRect = PacketHelper.RectFromStream(s);
            that.ImageSize = PacketHelper.UInt32FromStream(s);

            return that;
        }

        #region IKmdDataPacketインターフェースの実装

        /// <summary>
        /// データ識別子
        /// </summary>
        public byte[] Identity
        {
            get { return this.kmdBase.Identity; }
            set { this.kmdBase.Identity = value; }
        }

        /// <summary>
        /// パケットサイズ
        /// </summary>
        public uint HeaderSize
        {
            get { return this.kmdBase.HeaderSize; }
            set { this.kmdBase.HeaderSize = value; }
        }

        /// <summary>
        /// バージョン番号
        /// </summary>
        public uint Version
        {
            get { return this.kmdBase.Version; }
            set { this.kmdBase.Version = value; }
        }

        /// <summary>
        /// データ送信者のUUID
        /// </summary>
        public Guid Uuid
        {
            get { return this.kmdBase.Uuid; }
            set { this.kmdBase.Uuid = value; }
        }

        /// <summary>
        /// データ種別
        /// </summary>
        public byte[] DataType
        {
            get { return this.kmdBase.DataType; }
            set { this.kmdBase.DataType = value; }
        }

        #endregion
    }
}
