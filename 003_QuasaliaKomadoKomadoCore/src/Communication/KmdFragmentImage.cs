/*
 * Defines two pieces of a split-image transfer. KmdFragmentImage is a KMD packet whose header has
 * size 108 and the split-image identifier; its body carries the request ID, the codec, four
 * rectangles and a block count. FragmentImageHeader is a record of a transfer rectangle, a real
 * size and an image byte size, written without any KmdBase header. Each type's WriteStream and
 * FromStream use the same field order and must change together. The packet layout matches
 * KmdImageVer3 field for field, except that the last UInt32 is a block count instead of an image
 * size.
 */
using System;
using System.Drawing;
using System.IO;

namespace Quasalia.Komado.KomadoCore.Communication
{
    /// <summary>
    /// Ver3.0以上の通信に於ける画像のヘッダ
    /// </summary>
    public class FragmentImageHeader : IFragmentImageHeader
    {
        /// <summary>
        /// ヘッダサイズ
        /// </summary>
        public static uint PACKET_HEADER_SIZE = 28;

        /// <summary>
        /// 画像の矩形情報
        /// </summary>
        public Rectangle TransferRect { get; set; }

        /// <summary>
        /// 実画像のサイズ
        /// </summary>
        public Size RealSize { get; set; }

        /// <summary>
        /// 画像のバイトサイズ
        /// </summary>
        public uint ImageSize { get; set; }

        /// <summary>
        /// ファイルストリームに書き出す。
        /// </summary>
        /// <param name="s">保存先</param>
        public void WriteStream(Stream s)
        {
            // No KmdBase header is written here; the record starts directly with the rectangle.
            PacketHelper.WriteRectangle(s, this.TransferRect);
            PacketHelper.WriteSize(s, this.RealSize);
            PacketHelper.WriteUInt32(s, this.ImageSize);
        }

        /// <summary>
        /// ストリームから読み込む。
        /// </summary>
        /// <param name="s">読み込み先</param>
        /// <returns>読み込んだヘッダ</returns>
        public static FragmentImageHeader FromStream(Stream s)
        {
            // Reads in the same order as WriteStream: the rectangle, then the size, then the image
            // size.
            FragmentImageHeader result = new FragmentImageHeader();
            result.TransferRect = PacketHelper.RectFromStream(s);
            result.RealSize = PacketHelper.SizeFromStream(s);
            result.ImageSize = PacketHelper.UInt32FromStream(s);

            return result;
        }
    }

    /// <summary>
    /// Ver3.0「以上」のパケット
    /// </summary>
    public class KmdFragmentImage : IKmdTcpFragmentImagePacket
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
        public static readonly byte[] DataIdentify = PacketHelper.S2B(Quasalia.Komado.KomadoCore.Properties.Resources.KMD_DATA_SPLIT_IMAGE);

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="id">UUID</param>
        public KmdFragmentImage(Guid id)
            : base()
        {
            // Uses the same size, 108, as KmdImageVer3; only the data identifier differs.
            this.kmdBase = new KmdBase(PACKET_SIZE, id, DataIdentify);
        }

        /// <summary>
        /// デフォルトコンストラクタ
        /// </summary>
        protected KmdFragmentImage()
            : base()
        {
            // A placeholder header with an empty sender ID, which FromStream replaces.
            this.kmdBase = new KmdBase(PACKET_SIZE, Guid.Empty, DataIdentify);
        }

        #region IKmdTcpFragmentImagePacketインターフェースの実装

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
        /// 分割ブロック数
        /// </summary>
        public UInt32 BlockCount { get; set; }

        #endregion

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


        /// <summary>
        /// パケットデータをストリームに書き出す
        /// </summary>
        /// <param name="s">書き込み先</param>
        public void WriteStream(Stream s)
        {
            this.kmdBase.WriteStream(s);
            // After the header come the request ID, the codec number, the screen, transfer,
            // original and view rectangles, and finally the block count.
            PacketHelper.WriteUInt32(s, this.RequestID);
            PacketHelper.WriteUInt32(s, (uint) this.CodecID);
            PacketHelper.WriteRectangle(s, this.ScreenRect);
            PacketHelper.WriteRectangle(s, this.TransferRect);
            PacketHelper.WriteRectangle(s, this.OriginalRect);
            PacketHelper.WriteRectangle(s, this.ViewRect);
            PacketHelper.WriteUInt32(s, this.BlockCount);
        }

        /// <summary>
        /// ストリームからKmdFragmentImageを作成する。
        /// </summary>
        /// <param name="s">ストリーム</param>
        /// <param name="bs">KmdBase</param>
        /// <returns>KmdFragmentImageクラスのインスタンス</returns>
        public static KmdFragmentImage FromStream(Stream s, KmdBase bs)
        {
            KmdFragmentImage result = new KmdFragmentImage();
            // A null bs means the header is read from the stream here. Otherwise the stream must
            // already be past it.
            if (bs == null)
            {
                result.kmdBase = KmdBase.FromStream(s);
            }
            else
            {
                result.kmdBase = bs;
            }
            
            result.RequestID = PacketHelper.UInt32FromStream(s);
            // The codec number is cast without checking, so an unknown value is kept as it is.
            result.CodecID = (CodecKind)PacketHelper.UInt32FromStream(s);
            result.ScreenRect = PacketHelper.RectFromStream(s);
            result.TransferRect = PacketHelper.RectFromStream(s);
            result.OriginalRect = PacketHelper.RectFromStream(s);
            result.ViewRect = PacketHelper.RectFromStream(s);
            // BlockCount sits where KmdImageVer3 has ImageSize, and both packets have size 108.
            // The data identifier in the header is therefore what tells the two layouts apart.
            result.BlockCount = PacketHelper.UInt32FromStream(s);

            return result;
        }
        #endregion
    }
}
