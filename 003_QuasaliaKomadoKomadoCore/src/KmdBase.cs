/*
 * Holds the 32-byte header that begins every packet: a 4-byte signature, the header size, the
 * protocol version, the sender's GUID and a 4-byte data type. Each of the other packet classes
 * keeps one of these, forwards its base properties to it and writes it first in its own
 * WriteStream. FromStream reads the header back in the same order, so a reader can look at the
 * data type before choosing which packet class reads the rest.
 */
using System;
using System.IO;
using Quasalia.Komado.KomadoCore.Properties;

namespace Quasalia.Komado.KomadoCore
{
    /// <summary>
    /// データ情報の基本部分を表すクラス
    /// </summary>
    public class KmdBase : IKmdDataPacket
    {
        /// <summary>
        /// パケットサイズ
        /// </summary>
        public const uint PACKET_SIZE = 4 * 4 + 16;

        /// <summary>
        /// パケットのシグネチャ
        /// </summary>
        private byte[] identity;

        /// <summary>
        /// パケットサイズ
        /// </summary>
        private uint headerSize;

        /// <summary>
        /// プロトコルバージョン
        /// </summary>
        private uint version;

        /// <summary>
        /// 送信者のUUID
        /// </summary>
        private Guid uuid = Guid.Empty;

        /// <summary>
        /// データ種別
        /// </summary>
        private byte[] dataType;

        /// <summary>
        /// パケットのシグネチャ
        /// </summary>
        public byte[] Identity
        {
            get { return identity; }
            set { identity = value; }
        }
        /// <summary>
        /// パケットサイズ
        /// </summary>
        public uint HeaderSize
        {
            get { return headerSize; }
            set { headerSize = value; }
        }

        /// <summary>
        /// プロトコルバージョン
        /// </summary>
        public UInt32 Version
        {
            get { return version; }
            set { version = value; }
        }

        /// <summary>
        /// 送信者のUUID
        /// </summary>
        public Guid Uuid
        {
            get { return uuid; }
            set { uuid = value; }
        }

        /// <summary>
        /// データ種別
        /// </summary>
        public byte[] DataType
        {
            get { return dataType; }
            set { dataType = value; }
        }

        /// <summary>
        /// フォーマッティング時のデフォルトコンストラクタ
        /// </summary>
        protected KmdBase() { }

        /// <summary>
        /// 外部公開用のコンストラクタ
        /// </summary>
        /// <param name="s">パケットサイズ</param>
        /// <param name="id">送信者のUUID</param>
        /// <param name="dt">データ種別</param>
        public KmdBase(uint s, Guid id, byte[] dt)
        {
            // The signature comes from the resources and the version from PacketHelper.Version, so
            // only the size, the sender and the data type vary per packet.
            this.identity = PacketHelper.S2B(Resources.KMD_HEADER_ID);
            this.headerSize = s;
            this.version = PacketHelper.Version;
            this.uuid = id;
            this.dataType = dt;
        }

        /// <summary>
        /// データを指定したストリームに書き込む
        /// </summary>
        /// <param name="s">出力先ストリーム</param>
        public void WriteStream(Stream s)
        {
            // Both byte arrays are written as they are, without length prefixes, while FromStream
            // reads exactly 4 bytes for each, so both must be 4 bytes long for the header to stay
            // at 32 bytes.
            s.Write(this.identity, 0, this.identity.Length);
            PacketHelper.WriteUInt32(s, this.headerSize);
            PacketHelper.WriteUInt32(s, this.version);
            PacketHelper.WriteGuid(s, this.uuid);
            s.Write(this.dataType, 0, this.dataType.Length);
        }

        /// <summary>
        /// 指定したストリームからデータを読み込む
        /// </summary>
        /// <param name="s">入力元ストリーム</param>
        /// <returns>読み込んだデータ</returns>
        public static KmdBase FromStream(Stream s)
        {
            // Uses the protected parameterless constructor and fills every field straight from the
            // stream; the values are kept as read.
            KmdBase ret = new KmdBase();
            ret.identity = new byte[4];
            Communication.PacketHelper.ReadFully(s, ret.identity);
            ret.headerSize = PacketHelper.UInt32FromStream(s);
            ret.version = PacketHelper.UInt32FromStream(s);
            ret.uuid = PacketHelper.GuidFromStream(s);
            ret.dataType = new byte[4];
            Communication.PacketHelper.ReadFully(s, ret.dataType);
            return ret;
        }
    }
}
