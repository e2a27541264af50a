/*
 * Extends the version 3 image packet with a transfer mode and a touch mode appended after the
 * inherited fields. It uses a header of size 116 and its own data identifier. The new constants
 * hide the base ones, so code that refers to KmdImageVer3.PACKET_SIZE still sees 108.
 */
using System;
using System.IO;

namespace Quasalia.Komado.KomadoCore.Communication
{
    /// <summary>
    /// Ver3.1「以上」のパケット
    /// </summary>
    public class KmdImageVer31 : KmdImageVer3, IKmdTcpImagePacketVer31
    {
        /// <summary>
        /// データサイズ
        /// </summary>
        public new const uint PACKET_SIZE = 116;

        /// <summary>
        /// データ転送方法
        /// </summary>
        public TransferMode TransferMode { get; set; }
        
        /// <summary>
        /// 受信タッチイベント
        /// </summary>
        public TouchMode TouchMode { get; set; }

        /// <summary>
        /// データ種別
        /// </summary>
        public new static readonly byte[] DataIdentify = PacketHelper.S2B(Quasalia.Komado.KomadoCore.Properties.Resources.KMD_DATA_IMAGE3);

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="id">UUID</param>
        public KmdImageVer31(Guid id)
            : base(new KmdBase(KmdImageVer31.PACKET_SIZE, id, KmdImageVer31.DataIdentify))
        {
        }

        /// <summary>
        /// デフォルトコンストラクタ
        /// </summary>
        protected KmdImageVer31()
            : base(new KmdBase(KmdImageVer31.PACKET_SIZE, Guid.Empty, KmdImageVer31.DataIdentify))
        {
        }

        /// <summary>
        /// kmdbaseクラスつかう
        /// </summary>
        /// <param name="kmdBase">KmdBaseクラスのインスタンス</param>
        protected KmdImageVer31(KmdBase kmdBase)
            : base(kmdBase)
        {
        }

        /// <summary>
        /// パケットデータをストリームに書き出す
        /// </summary>
        /// <param name="s">書き込み先</param>
        public override void WriteStream(Stream s)
        {
            // The inherited fields are written first, so this packet's body starts with the same
            // layout as KmdImageVer3.
            base.WriteStream(s);
            PacketHelper.WriteUInt32(s, (uint)this.TransferMode);
            PacketHelper.WriteUInt32(s, (uint)this.TouchMode);
        }
        
        /// <summary>
        /// ストリームからKmdImageVer31を作成する。
        /// </summary>
        /// <param name="s">ストリーム</param>
        /// <param name="bs">KmdBase</param>
        /// <returns>KmdImageVer31クラスのインスタンス</returns>
        public static KmdImageVer31 FromStream(Stream s, KmdBase bs)
        {
            // bs is used as given. Unlike the base FromStream, this overload never reads the
            // header from the stream, so the caller must pass the header and the stream must
            // already be past it.
            KmdImageVer31 that = new KmdImageVer31(bs);
            // The base overload returns the same instance it was given, so this cast always
            // succeeds.
            that = (KmdImageVer31)KmdImageVer3.FromStream(s, that);
            that.TransferMode = (TransferMode)PacketHelper.UInt32FromStream(s);
            // The two modes are read last, matching their position after the image size in
            // WriteStream.
            that.TouchMode = (TouchMode)PacketHelper.UInt32FromStream(s);
            return that;
        }
    }
}
