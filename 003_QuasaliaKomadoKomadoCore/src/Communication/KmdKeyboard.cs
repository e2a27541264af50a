/*
 * Represents a key event as a KMD packet with a header of size 56 and the keyboard data
 * identifier. The header is followed by a time count, a key type, a reserved value, the key code
 * and the key state. The properties have private setters, so their values come only from the
 * public constructor when sending or from FromStream when receiving. WriteStream and FromStream
 * share one field order.
 */
using System;
using System.IO;

namespace Quasalia.Komado.KomadoCore.Communication
{
    /// <summary>
    /// キー入力パケット
    /// </summary>
    public class KmdKeyboard : IKmdKeyboardPacket
    {
        /// <summary>
        /// パケットサイズ
        /// </summary>
        public const uint PACKET_SIZE = 56;

        /// <summary>
        /// KMDベースクラス
        /// </summary>
        private KmdBase kmdBase;

        /// <summary>
        /// データ種別
        /// </summary>
        public static readonly byte[] DataIdentify = PacketHelper.S2B(Quasalia.Komado.KomadoCore.Properties.Resources.KMD_DATA_KBD);

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="id">UUID</param>
        /// <param name="timeCount">コマンドが発行された時刻(MicroSec)</param>
        /// <param name="kType">キーコードの種類</param>
        /// <param name="keyCode">キーコード</param>
        /// <param name="keyState">キーの状態</param>
        public KmdKeyboard(Guid id, long timeCount, KeyType kType, uint keyCode, KeyState keyState)
            : base()
        {
            // The header records size 56 with the keyboard identifier.
            this.kmdBase = new KmdBase(PACKET_SIZE, id, DataIdentify);
            this.TimeCount = timeCount;
            this.KeyType = kType;
            this.KeyCode = keyCode;
            this.KeyState = keyState;
            // The reserved field is always 0 for packets built by this constructor.
            this.Reserved = 0;
        }

        /// <summary>
        /// デフォルトコンストラクタ
        /// </summary>
        protected KmdKeyboard()
            : base()
        {
            // A placeholder header with an empty sender ID; FromStream replaces it with the bs it
            // is given.
            this.kmdBase = new KmdBase(PACKET_SIZE, Guid.Empty, DataIdentify);
        }

        #region IKmdKeyboardPacketインターフェースの実装

        /// <summary>
        /// コマンドが発行された時刻(マイクロ秒)
        /// </summary>
        public long TimeCount { get; private set; }

        /// <summary>
        /// キーコードの種類
        /// </summary>
        public KeyType KeyType { get; private set; }

        /// <summary>
        /// 予約領域
        /// </summary>
        public uint Reserved { get; private set; }

        /// <summary>
        /// キーコード
        /// </summary>
        public uint KeyCode { get; private set; }

        /// <summary>
        /// キーの状態
        /// </summary>
        public KeyState KeyState { get; private set; }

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
            // The time count comes first as an Int64, then four UInt32 values, with the reserved
            // value between the key type and the key code.
            PacketHelper.WriteInt64(s, this.TimeCount);
            PacketHelper.WriteUInt32(s, (uint)this.KeyType);
            PacketHelper.WriteUInt32(s, this.Reserved);
            PacketHelper.WriteUInt32(s, this.KeyCode);
            PacketHelper.WriteUInt32(s, (uint)this.KeyState);
        }

        /// <summary>
        /// ストリームからKmdKeyboardを作成する。
        /// </summary>
        /// <param name="s">ストリーム</param>
        /// <param name="bs">KmdBase</param>
        /// <returns>KmdKeyboardクラスのインスタンス</returns>
        public static KmdKeyboard FromStream(Stream s, KmdBase bs)
        {
            KmdKeyboard result = new KmdKeyboard();
            // bs is stored as given and no header is read here. The caller must pass the header it
            // already read, with the stream positioned at the time count.
            result.kmdBase = bs;
            result.TimeCount = PacketHelper.Int64FromStream(s);
            // Enum casts do not validate, so unknown key types or key states are kept as raw
            // numbers.
            result.KeyType = (KeyType)PacketHelper.UInt32FromStream(s);
            // The reserved value is read to keep the stream position in step and is kept exactly
            // as received.
            result.Reserved = PacketHelper.UInt32FromStream(s);
            result.KeyCode = PacketHelper.UInt32FromStream(s);
            result.KeyState = (KeyState)PacketHelper.UInt32FromStream(s);
            return result;
        }
        #endregion
    }
}
