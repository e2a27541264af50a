/*
 * Describes a cursor update as a fixed-layout binary packet. The packet is a KmdBase header built
 * with PACKET_SIZE and the cursor data identifier, followed by the cursor ID, the changed
 * rectangle, the state, the image kind, the mask size, and the byte sizes of the image and mask
 * data. WriteStream emits the header and then these fields in a fixed order. FromStream reads them
 * back in the same order, either after reading the header itself or after a caller has already
 * consumed it. Nothing in the packet marks where a field starts, so any change to the field order
 * must be made in both methods together.
 */
using System;
using System.Drawing;
using System.IO;
using System.IO.Compression;

namespace Quasalia.Komado.KomadoCore.Communication
{
    /// <summary>
    /// カーソルパッケージクラス
    /// </summary>
    public class CursorPacket : ICursorPacket
    {
        /// <summary>
        /// パケットのサイズ
        /// </summary>
        public const uint PACKET_SIZE = 80;

        /// <summary>
        /// KMDベースクラス
        /// </summary>
        private KmdBase kmdBase;

        /// <summary>
        /// カーソルのID
        /// </summary>
        private long cursorID;

        /// <summary>
        /// 形状の変更領域を取得および設定します。
        /// </summary>
        public Rectangle TransferRect
        {
            get { return this.transferRect; }
            set { this.transferRect = value; }
        }

        /// <summary>
        /// 形状の変更領域
        /// </summary>
        private Rectangle transferRect;

        /// <summary>
        /// カーソルの状態を取得または設定します。
        /// </summary>
        public CursorState State
        {
            get { return this.state; }
            set { this.state = value; }
        }

        /// <summary>
        /// カーソルの状態
        /// </summary>
        private CursorState state;

        /// <summary>
        /// カーソルの形状を取得または設定します。
        /// </summary>
        public CursorImageKind ImageKind
        {
            get { return this.imageKind; }
            set { this.imageKind = value; }
        }

        /// <summary>
        /// カーソルの形状
        /// </summary>
        private CursorImageKind imageKind;

        /// <summary>
        /// カーソルの形状のマスク部分の形状を取得または設定します。
        /// カーソルの形状がモノクロ以外の場合、マスクデータは無視される。
        /// </summary>
        public Size MaskSize
        {
            get { return this.maskSize; }
            set { this.maskSize = value; }
        }

        /// <summary>
        /// カーソルの形状のマスク部分の形状
        /// </summary>
        private Size maskSize;

        /// <summary>
        /// カーソルの形状データのサイズを取得または設定します。
        /// </summary>
        public uint ImageSize
        {
            get { return this.imageSize; }
            set { this.imageSize = value; }
        }

        /// <summary>
        /// カーソルの形状データのサイズ
        /// </summary>
        private uint imageSize;

        /// <summary>
        /// カーソルの形状のマスクデータのサイズを取得または設定します。
        /// </summary>
        public uint MaskImageSize
        {
            get { return this.maskImageSize; }
            set { this.maskImageSize = value; }
        }

        /// <summary>
        /// カーソルの形状のマスクデータのサイズ
        /// </summary>
        private uint maskImageSize;
        
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="kmdBase">KmdBaseクラスのインスタンス</param>
        /// <remarks>小オーバーライドのため、通常は使用しないこと。</remarks>
        private CursorPacket(KmdBase kmdBase)
            : base()
        {
            // Used only by FromStream, which supplies a header already read from the stream
            // instead of creating a fresh one.
            this.kmdBase = kmdBase;
        }

        /// <summary>
        /// データ種
        /// </summary>
        public static readonly byte[] DataIdentify = PacketHelper.S2B(Quasalia.Komado.KomadoCore.Properties.Resources.KMD_DATA_CURSOR);

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="id">UUID</param>
        public CursorPacket(Guid id)
        {
            // The header records PACKET_SIZE (80) as its size and DataIdentify as its data type,
            // so every packet built this way carries the cursor identifier.
            this.kmdBase = new KmdBase(PACKET_SIZE, id, DataIdentify);
        }

        /// <summary>
        /// カーソルIDを取得、設定する。
        /// </summary>
        public long CursorID
        {
            get { return this.cursorID; }
            set { this.cursorID = value; }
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


        /// <summary>
        /// パケットデータをストリームに書き出す
        /// </summary>
        /// <param name="s">書き込み先</param>
        public void WriteStream(Stream s)
        {
            // The header goes first, and the body follows as one Int64 and ten UInt32 values.
            // FromStream must read exactly these, in this order.
            this.kmdBase.WriteStream(s);
            PacketHelper.WriteInt64(s, this.cursorID);
            // Coordinates are stored as edges (left, top, right, bottom), not as X, Y, width and
            // height, and FromStream rebuilds the rectangle with FromLTRB. The casts keep the bit
            // pattern in the default unchecked context, so a left of -1 goes out as 4294967295 and
            // comes back as -1.
            PacketHelper.WriteUInt32(s, (uint)this.transferRect.Left);
            PacketHelper.WriteUInt32(s, (uint)this.transferRect.Top);
            PacketHelper.WriteUInt32(s, (uint)this.transferRect.Right);
            PacketHelper.WriteUInt32(s, (uint)this.transferRect.Bottom);
            // State and image kind travel as the underlying numbers of their enums.
            PacketHelper.WriteUInt32(s, (uint)this.state);
            PacketHelper.WriteUInt32(s, (uint)this.imageKind);
            PacketHelper.WriteUInt32(s, (uint)this.maskSize.Width);
            PacketHelper.WriteUInt32(s, (uint)this.maskSize.Height);
            PacketHelper.WriteUInt32(s, this.imageSize);
            PacketHelper.WriteUInt32(s, this.maskImageSize);
        }
        
        /// <summary>
        /// ストリームからCursorPacketを作成する。
        /// </summary>
        /// <param name="s">ストリーム</param>
        /// <param name="bs">読み込み済のKmdBase</param>
        /// <returns>CursorPacketクラスのインスタンス</returns>
        public static CursorPacket FromStream(Stream s, KmdBase bs)
        {
            CursorPacket that = null;

            // A null bs means the header is still in the stream and is read here first. Otherwise
            // the caller has already read it, and the stream must be positioned at the cursor ID.
            if (bs == null)
            {
                that = new CursorPacket(KmdBase.FromStream(s));
            }
            else
            {
                that = new CursorPacket(bs);
            }

            that.cursorID = PacketHelper.Int64FromStream(s);

            int left = (int)PacketHelper.UInt32FromStream(s);
            int top = (int)PacketHelper.UInt32FromStream(s);
            int right = (int)PacketHelper.UInt32FromStream(s);
            int bottom = (int)PacketHelper.UInt32FromStream(s);

            // Example: edges 10, 20, 110, 70 give a rectangle at (10, 20) with width 100 and
            // height 50.
            that.transferRect = Rectangle.FromLTRB(left, top, right, bottom);

            // The number is turned into text and parsed back with Enum.Parse. A numeric string is
            // accepted even when it matches no named CursorState member, so an unknown state is
            // kept as a raw value.
            string stateText = PacketHelper.UInt32FromStream(s).ToString();
            that.state = (CursorState)System.Enum.Parse(typeof(CursorState), stateText);

            // The image kind is read before the mask width and height but converted only after
            // them. The read order, not the assignment order, is what must match WriteStream.
            string imageKindText = PacketHelper.UInt32FromStream(s).ToString();
            uint maskWidth = PacketHelper.UInt32FromStream(s);
            uint maskHeight = PacketHelper.UInt32FromStream(s);

            that.imageKind = (CursorImageKind)System.Enum.Parse(typeof(CursorImageKind), imageKindText);
            that.maskSize = new Size((int)maskWidth, (int)maskHeight);

            // Only the sizes of the image and mask data are carried in this packet; the data
            // itself is not read here.
            that.imageSize = PacketHelper.UInt32FromStream(s);
            that.maskImageSize = PacketHelper.UInt32FromStream(s);

            return that;
        }
        #endregion
    }
}
