/*
 * Holds the cursor information in an 80-byte packet. The packet starts with the 32-byte common
 * header from KmdBase and an 8-byte cursor ID. Ten big-endian 32-bit values follow: the four edges
 * of the transfer rectangle, cursor state, image kind, mask width and height, and the sizes of the
 * image and mask data. Base-header properties forward to the KmdBase instance. WriteStream and
 * FromStream use the same field order, converting the rectangle and size to unsigned values on the
 * way out and back to signed ones on the way in.
 */
using System;
using System.Drawing;
using Quasalia.Komado.KomadoCore.Properties;

namespace Quasalia.Komado.KomadoCore
{
    /// <summary>
    /// カーソルパケットを表すクラス
    /// </summary>
    public class CursorPacket : ICursorPacket
    {
        #region メンバ変数、プロパティ等
        /// <summary>
        /// パケットサイズ
        /// </summary>
        public const uint PACKET_SIZE = 4*4+16+8+4*10;

        /// <summary>
        /// データ情報の基本部分
        /// </summary>
        private KmdBase kmdBase;

        /// <summary>
        /// カーソルID
        /// </summary>
        private Int64 cursorID;

        /// <summary>
        /// カーソルの転送矩形
        /// </summary>
        private Rectangle transferRect;

        /// <summary>
        /// カーソルの状態
        /// </summary>
        private CursorState state;

        /// <summary>
        /// ビットマップの種別
        /// </summary>
        private CursorImageKind imageKind;

        /// <summary>
        /// マスク画像のサイズ
        /// </summary>
        private Size maskSize;

        /// <summary>
        /// ビットマップのデータサイズ
        /// </summary>
        private uint imageSize;

        /// <summary>
        /// マスクのデータサイズ
        /// </summary>
        private uint maskImageSize;

        /// <summary>
        /// カーソルID
        /// </summary>
        public Int64 CursorID
        {
            // Sent as a signed 64-bit big-endian value, the only 8-byte field after the common
            // header.
            get { return cursorID; }
            set { cursorID = value; }
        }
        /// <summary>
        /// カーソルの転送矩形
        /// </summary>
        public Rectangle TransferRect
        {
            // Kept as a System.Drawing Rectangle but sent as its Left, Top, Right and Bottom edges
            // rather than as position and size.
            get { return transferRect; }
            set { transferRect = value; }
        }

        /// <summary>
        /// カーソルの状態
        /// </summary>
        public CursorState State
        {
            get { return state; }
            set { state = value; }
        }


        /// <summary>
        /// マスク画像のサイズ
        /// </summary>
        public Size MaskSize
        {
            get { return maskSize; }
            set { maskSize = value; }
        }

        /// <summary>
        /// マスクのデータサイズ
        /// </summary>
        public uint MaskImageSize
        {
            // Byte count of the mask data, sent as the last field of the packet, right after
            // ImageSize.
            get { return maskImageSize; }
            set { maskImageSize = value; }
        }

        /// <summary>
        /// ビットマップの種別
        /// </summary>
        public CursorImageKind ImageKind
        {
            get { return imageKind; }
            set { imageKind = value; }
        }

        /// <summary>
        /// ビットマップのデータサイズ
        /// </summary>
        public uint ImageSize
        {
            get { return imageSize; }
            set { imageSize = value; }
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
        /// 内部設定用のコンストラクタ
        /// </summary>
        /// <param name="kmdBase">データ情報の基本部分</param>
        private CursorPacket(KmdBase kmdBase)
        {
            this.kmdBase = kmdBase;
        }

        /// <summary>
        /// 外部公開用のコンストラクタ
        /// </summary>
        /// <param name="id">送信元UUID</param>
        public CursorPacket(Guid id)
        {
            // The header size passed to KmdBase is 80 bytes: 32 for the common header, 8 for the
            // cursor ID and 40 for the ten 32-bit fields.
            kmdBase = new KmdBase(PACKET_SIZE,  id, DataIdentify);
            // Overrides the version from the resources with 200, as the container and
            // retransmission packets also do.
            this.kmdBase.Version = 200;
        }

        /// <summary>
        /// パケットデータストリームに書き込みを行う
        /// </summary>
        /// <param name="s">パケットデータの書き込みを行うストリーム</param>
        public void WriteStream(System.IO.Stream s)
        {
            kmdBase.WriteStream(s);

            PacketHelper.WriteInt64(s, cursorID);
            // Each edge is cast to uint without a range check, so a negative coordinate such as -5
            // goes out as 4294967291, and the Int32 casts in FromStream turn it back into -5.
            PacketHelper.WriteUInt32(s, (uint)transferRect.Left);
            PacketHelper.WriteUInt32(s, (uint)transferRect.Top);
            PacketHelper.WriteUInt32(s, (uint)transferRect.Right);
            PacketHelper.WriteUInt32(s, (uint)transferRect.Bottom);
            // Both enums go out as their underlying numbers, not as names.
            PacketHelper.WriteUInt32(s, (uint)state);
            PacketHelper.WriteUInt32(s, (uint)imageKind);
            PacketHelper.WriteUInt32(s, (uint)maskSize.Width);
            PacketHelper.WriteUInt32(s, (uint)maskSize.Height);
            PacketHelper.WriteUInt32(s, imageSize);
            PacketHelper.WriteUInt32(s, maskImageSize);
        }

        /// <summary>
        /// パケットデータストリームから読み込みを行う
        /// </summary>
        /// <param name="s">パケットデータの読み込みを行うストリーム</param>
        /// <param name="bs">データ情報の基本部分</param>
        /// <returns>読み込みを行ったデータ情報</returns>
        public static CursorPacket FromStream(System.IO.Stream s,KmdBase bs)
        {
            CursorPacket ret=null;
            if (bs == null)
            {
                ret = new CursorPacket(KmdBase.FromStream(s));
            }
            else
            {
                ret = new CursorPacket(bs);
            }

            // Must follow the same order as WriteStream: cursor ID, then the four edges, then
            // state, image kind, mask width and height, and the two data sizes.
            ret.cursorID = PacketHelper.Int64FromStream(s);
            Int32 left = (Int32)PacketHelper.UInt32FromStream(s);
            Int32 top = (Int32)PacketHelper.UInt32FromStream(s);
            Int32 right = (Int32)PacketHelper.UInt32FromStream(s);
            Int32 bottom = (Int32)PacketHelper.UInt32FromStream(s);
            // FromLTRB rebuilds the rectangle from its edges, so width is Right minus Left and
            // height is Bottom minus Top; edges 10, 20, 42, 52 give a 32 by 32 rectangle at 10,
            // 20.
            ret.transferRect = Rectangle.FromLTRB(left, top, right , bottom );
            string stateText = PacketHelper.UInt32FromStream(s).ToString();
            // The number is turned into text and parsed back through Enum.Parse; a numeric string
            // parses even when no CursorState member has that value.
            ret.state = (CursorState)Enum.Parse(typeof(CursorState), stateText);

            // The image kind is read here but parsed only after the mask width and height are
            // read, which keeps the stream order while putting the conversion later.
            string imageKindText = PacketHelper.UInt32FromStream(s).ToString();
            uint maskWidth = PacketHelper.UInt32FromStream(s);
            uint maskHeight = PacketHelper.UInt32FromStream(s);
            ret.imageKind = (CursorImageKind)Enum.Parse(typeof(CursorImageKind), imageKindText);
            ret.maskSize = new Size((int)maskWidth, (int)maskHeight);
            ret.imageSize = PacketHelper.UInt32FromStream(s);
            ret.maskImageSize = PacketHelper.UInt32FromStream(s);

            return ret;
        }

        /// <summary>
        /// パケットの種類をバイト配列で表わしたもの
        /// </summary>
        public static readonly byte[] DataIdentify = PacketHelper.S2B(Resources.KMD_DATA_CURSOR);
    }
}
