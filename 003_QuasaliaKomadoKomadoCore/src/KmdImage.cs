/*
 * Describes one screen image in a 72-byte packet. The packet holds the 32-byte common header and
 * then ten big-endian 32-bit values: frame ID, codec, the four edges of the transfer rectangle,
 * color depth, image data size, and screen width and height. Fields are kept as raw unsigned
 * numbers and converted only in the properties. CodecID checks the codec against CodecKind when it
 * is read. TransferRect and ScreenSize convert between the signed drawing types and the stored
 * values. WriteStream and FromStream walk the fields in one shared order.
 */
using System;
using System.Drawing;
using Quasalia.Komado.KomadoCore.Properties;

namespace Quasalia.Komado.KomadoCore
{
    /// <summary>
    /// 画像データパケットを表すクラス
    /// </summary>
    public class KmdImage : IKmdTcpImagePacket
    {
        #region メンバ変数、プロパティ等
        /// <summary>
        /// パケットサイズ
        /// </summary>
        public const uint PACKET_SIZE = 4*4 + 16 + 4*10;

        /// <summary>
        /// データ情報の基本部分
        /// </summary>
        private KmdBase kmdBase;

        /// <summary>
        /// フレームID
        /// </summary>
        private uint frame;

        /// <summary>
        /// CODEC ID
        /// </summary>
        private uint codec;

        /// <summary>
        /// 転送矩形
        /// </summary>
        private uint left;

        /// <summary>
        /// 転送矩形
        /// </summary>
        private uint top;

        /// <summary>
        /// 転送矩形
        /// </summary>
        private uint right;

        /// <summary>
        /// 転送矩形
        /// </summary>
        private uint bottom;

        /// <summary>
        /// 色深
        /// </summary>
        private uint colorDepth;

        /// <summary>
        /// 画像データの実体の大きさ
        /// </summary>
        private uint imgSize;

        /// <summary>
        /// 画面サイズ
        /// </summary>
        private uint screenWidth, screenHeight;

        /// <summary>
        /// フレームID
        /// </summary>
        public uint FrameID
        {
            get { return frame; }
            set { frame = value; }
        }

        /// <summary>
        /// CODEC ID
        /// </summary>
        public CodecKind CodecID
        {
            get
            {
                // A codec number read from the stream that names no CodecKind member makes the
                // getter throw InvalidOperationException instead of returning an undefined value.
                if(!Enum.IsDefined(typeof(CodecKind), (int)this.codec))
                {
                    throw new InvalidOperationException("codec is not defined.");
                }
                return (CodecKind)this.codec;
            }
            set { codec = (uint) value; }
        }

        /// <summary>
        /// 転送矩形
        /// </summary>
        public Rectangle TransferRect
        {
            get
            {
                // Rebuilt from the stored edges on each read, so width is Right minus Left and
                // height is Bottom minus Top; edges 0, 0, 640, 480 give a 640 by 480 rectangle.
                return Rectangle.FromLTRB((int)left,
                    (int)top, (int)right, (int)bottom);
            }
            set
            {
                // Casting to uint keeps the bit pattern, so a negative edge such as -1 is stored
                // as 4294967295, and the int cast in the getter returns -1 again.
                left = (uint)value.Left;
                top = (uint)value.Top;
                right = (uint)value.Right;
                bottom = (uint)value.Bottom;
            }
        }

        /// <summary>
        /// 色深
        /// </summary>
        public uint ColorDepth
        {
            get { return colorDepth; }
            set { colorDepth = value; }
        }

        /// <summary>
        /// 画像データの実体の大きさ
        /// </summary>
        public uint ImageSize
        {
            get { return imgSize; }
            set { imgSize = value; }
        }

        /// <summary>
        /// 画面サイズ
        /// </summary>
        public Size ScreenSize
        {
            // A new Size is built from the two stored values on every read.
            get { return new Size((int) screenWidth, (int) screenHeight); }
            set { screenWidth = (uint)value.Width; screenHeight = (uint)value.Height; }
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
        public KmdImage(Guid id)
        {
            // The header size passed on is 72 bytes, 32 for the common header and 40 for the ten
            // fields; the version stays as KmdBase took it from the resources.
            kmdBase = new KmdBase(PACKET_SIZE, id,DataIdentify);
        }

        /// <summary>
        /// フォーマッティング時のデフォルトコンストラクタ
        /// </summary>
        protected KmdImage()
        {
            // Placeholder header with an empty GUID, which FromStream replaces.
            kmdBase = new KmdBase(PACKET_SIZE, Guid.Empty, DataIdentify);
        }

        /// <summary>
        /// データを指定したストリームに書き込む
        /// </summary>
        /// <param name="s">出力先ストリーム</param>
        public void WriteStream(System.IO.Stream s)
        {
            kmdBase.WriteStream(s);
            
            // This order is the wire layout, and FromStream reads the same ten fields in the same
            // order.
            PacketHelper.WriteUInt32(s, frame);
            PacketHelper.WriteUInt32(s, codec);
            PacketHelper.WriteUInt32(s, left);
            PacketHelper.WriteUInt32(s, top);
            PacketHelper.WriteUInt32(s, right);
            PacketHelper.WriteUInt32(s, bottom);
            PacketHelper.WriteUInt32(s, colorDepth);
            PacketHelper.WriteUInt32(s, imgSize);
            PacketHelper.WriteUInt32(s, screenWidth);
            PacketHelper.WriteUInt32(s, screenHeight);
        }

        /// <summary>
        /// 指定したストリームからデータを読み込む
        /// </summary>
        /// <param name="s">入力元ストリーム</param>
        /// <param name="bs">データ情報の基本部分</param>
        /// <returns>読み込んだデータ</returns>
        public static KmdImage FromStream(System.IO.Stream s, KmdBase bs)
        {
            // When bs is null the common header is read from the stream first; otherwise the
            // caller has already consumed it.
            KmdImage ret = new KmdImage();
            if (bs == null)
            {
                ret.kmdBase = KmdBase.FromStream(s);
            }
            else
            {
                ret.kmdBase = bs;
            }
            // Values are stored as read, without range checks; the codec is checked only when
            // CodecID is read.
            ret.frame = PacketHelper.UInt32FromStream(s);
            ret.codec = PacketHelper.UInt32FromStream(s);
            ret.left = PacketHelper.UInt32FromStream(s);
            ret.top = PacketHelper.UInt32FromStream(s);
            ret.right = PacketHelper.UInt32FromStream(s);
            ret.bottom = PacketHelper.UInt32FromStream(s);
            ret.colorDepth = PacketHelper.UInt32FromStream(s);
            ret.imgSize = PacketHelper.UInt32FromStream(s);
            ret.screenWidth = PacketHelper.UInt32FromStream(s);
            ret.screenHeight = PacketHelper.UInt32FromStream(s);
            return ret;
        }

        /// <summary>
        /// パケットの種類をバイト配列で表わしたもの
        /// </summary>
        public static readonly byte[] DataIdentify = PacketHelper.S2B(Resources.KMD_DATA_IMAGE);
    }
}
