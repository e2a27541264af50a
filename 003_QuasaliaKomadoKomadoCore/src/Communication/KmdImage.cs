/*
 * Describes an image transfer: the common header followed by ten 32-bit values for frame counter,
 * codec, transfer rectangle, color depth, image data size and host screen size, 32+40 = 72 bytes.
 * WriteStream and FromStream handle those values in one shared order. The properties convert
 * between the stored unsigned fields and Rectangle, Size and CodecKind, and header properties pass
 * through to the wrapped KmdBase.
 */
using System;
using System.IO;
using System.Drawing;

using Quasalia.Komado.KomadoCore.Properties;


namespace Quasalia.Komado.KomadoCore.Communication
{
    /// <summary>
    /// 画面送信用パケット
    /// </summary>
    public class KmdImage : IKmdTcpImagePacket
    {
        /// <summary>
        /// 固定パケットサイズ
        /// </summary>
        public const uint PACKET_SIZE = 72;

        private KmdBase kmdBase;

        private uint frame;
        private uint codec;
        private uint left;
        private uint top;
        private uint right;
        private uint bottom;
        private uint colorDepth;
        private uint imgSize;
        private uint screenWidth;
        private uint screenHeight;

        /// <summary>
        /// パケット生成
        /// </summary>
        /// <param name="id">Uuid</param>
        public KmdImage(Guid id)
        {
            // DataIdentify is a static field, so it is already initialized here even though it is
            // declared at the end of the class.
            kmdBase = new KmdBase(PACKET_SIZE, id, DataIdentify);
        }

        /// <summary>
        /// FromStream専用
        /// </summary>
        protected KmdImage()
        {
            kmdBase = new KmdBase(PACKET_SIZE, Guid.Empty, DataIdentify);
        }

        #region IKmdTcpImagePacket メンバ

        /// <summary>
        /// パケット型
        /// </summary>
        public void WriteStream(Stream s)
        {
            // The order of these ten writes is the wire layout; FromStream reads them back in
            // exactly the same sequence.
            kmdBase.WriteStream(s);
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
        /// ストリームから復元
        /// </summary>
        public static KmdImage FromStream(Stream s, KmdBase bs)
        {
            KmdImage readInstance = new KmdImage();
            // A null bs means the header is still in the stream; a given bs means the caller has
            // already consumed it.
            if (bs == null)
            {
                readInstance.kmdBase = KmdBase.FromStream(s);
            }
            else
            {
                readInstance.kmdBase = bs;
            }
            readInstance.frame = PacketHelper.UInt32FromStream(s);
            readInstance.codec = PacketHelper.UInt32FromStream(s);
            readInstance.left = PacketHelper.UInt32FromStream(s);
            readInstance.top = PacketHelper.UInt32FromStream(s);
            readInstance.right = PacketHelper.UInt32FromStream(s);
            readInstance.bottom = PacketHelper.UInt32FromStream(s);
            readInstance.colorDepth = PacketHelper.UInt32FromStream(s);
            readInstance.imgSize = PacketHelper.UInt32FromStream(s);
            readInstance.screenWidth = PacketHelper.UInt32FromStream(s);
            readInstance.screenHeight = PacketHelper.UInt32FromStream(s);
            return readInstance;
        }

        #endregion


        #region プロパティ

        /// <summary>
        /// フレームカウンタ
        /// </summary>
        public UInt32 FrameID
        {
            get { return frame; }
            set { frame = value; }
        }

        /// <summary>
        /// 圧縮方式
        /// </summary>
        public CodecKind CodecID
        {
            // An undefined codec number throws on read rather than returning an unnamed enum
            // value.
            get { if (!Enum.IsDefined(typeof(CodecKind), (int)codec))
                {
                    throw new InvalidOperationException("codec is not defined.");
                }
                return (CodecKind)codec; }
            set { codec = (uint)value; }
        }
        /// <summary>
        /// 画像転送位置
        /// </summary>
        public Rectangle TransferRect
        {
            // The rectangle is stored by its edges, not by its size: left 10, top 20, right 110,
            // bottom 70 gives a 100×50 rectangle at (10, 20).
            get { return Rectangle.FromLTRB((int)left, (int)top, (int)right, (int)bottom); }
            set
            {
                // Negative coordinates are cast to uint and back to int, so a left edge of -1
                // comes back as -1 through the getter.
                this.left = (uint)value.Left;
                this.top = (uint)value.Top;
                this.right = (uint)value.Right;
                this.bottom = (uint)value.Bottom;
            }
        }

        /// <summary>
        /// 画像の色表現
        /// </summary>
        public UInt32 ColorDepth
        {
            get { return colorDepth; }
            set { colorDepth = value; }
        }

        /// <summary>
        /// 画像データサイズ
        /// </summary>
        public UInt32 ImageSize
        {
            get { return imgSize; }
            set { imgSize = value; }
        }

        /// <summary>
        /// ホスト側解像度 
        /// </summary>
        public Size ScreenSize
        {
            // The host resolution is kept as two unsigned fields and rebuilt into a Size on each
            // read.
            get { return new Size((int)screenWidth, (int)screenHeight); }
            set
            {
                screenWidth = (uint)value.Width;
                screenHeight = (uint)value.Height;
            }
        }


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

        #endregion

        /// <summary>
        /// パケットのタイプ識別
        /// </summary>
        public static readonly byte[] DataIdentify = PacketHelper.S2B(Resources.KMD_DATA_IMAGE);
    }
}
