/*
 * Describes one slice of a larger data container as a fixed 64-byte header. The header is the
 * 32-byte common header held in a KmdBase, followed by a 4-byte data identifier and seven
 * big-endian 32-bit fields: container ID, slice index, slice count, total size, slice size, slice
 * offset and request ID. The base-header properties such as Identity and Version forward to the
 * KmdBase instance, so changing them changes what WriteStream emits. WriteStream and FromStream
 * walk the fields in the same order, and that shared order lets a packet written by one side be
 * read back by the other. The slice bytes themselves are not part of this header.
 */
using System;
using Quasalia.Komado.KomadoCore.Properties;

namespace Quasalia.Komado.KomadoCore
{
    /// <summary>
    /// コンテナパケットを表すクラス
    /// </summary>
    public class ContainerPacket : IContainerPacket
    {
        #region メンバ変数、プロパティ等
        /// <summary>
        /// パケットサイズ
        /// </summary>
        public const uint PACKET_SIZE = 4 * 4 + 16 + 4 * 8;

        /// <summary>
        /// データ情報の基本部分
        /// </summary>
        private readonly KmdBase kmdBase;

        /// <summary>
        /// コンテナの表すパケットのデータ識別子;
        /// </summary>
        private byte[] countainerDataIdentity;

        /// <summary>
        /// 各パケットがどのコンテナに属しているかを示すID;
        /// </summary>
        private uint containerID;

        /// <summary>
        /// コンテナ中の何番目のパケットであるかを示すインデックス;
        /// </summary>
        private uint sequenceIndex;

        /// <summary>
        /// コンテナ中に何個のパケットが含まれるかを示す数;
        /// </summary>
        private uint sequenceCount;

        /// <summary>
        /// コンテナのデータサイズ (バイト単位)
        /// </summary>
        private uint totalSize;

        /// <summary>
        /// パケットのデータサイズ
        /// </summary>
        private uint size;

        /// <summary>
        /// コンテナ中の位置
        /// </summary>
        private uint offset;

        /// <summary>
        /// リクエストのID。このIDは、リトランスミッションリクエストの宛先を指す番号となる;
        /// </summary>
        private uint requiestID;

        /// <summary>
        /// コンテナの表すパケットのデータ識別子;
        /// </summary>
        public byte[] CountainerDataIdentity
        {
            // Only the bytes of this array are written, with no length prefix, while FromStream
            // always reads exactly 4 back, so a value of any other length shifts every field after
            // it on the reading side.
            get { return countainerDataIdentity; }
            set { countainerDataIdentity = value; }
        }
        /// <summary>
        /// 各パケットがどのコンテナに属しているかを示すID;
        /// </summary>
        public uint ContainerID
        {
            get { return containerID; }
            set { containerID = value; }
        }
        /// <summary>
        /// コンテナ中の何番目のパケットであるかを示すインデックス;
        /// </summary>
        public uint SequenceIndex
        {
            get { return sequenceIndex; }
            set { sequenceIndex = value; }
        }
        /// <summary>
        /// コンテナ中に何個のパケットが含まれるかを示す数;
        /// </summary>
        public uint SequenceCount
        {
            get { return sequenceCount; }
            set { sequenceCount = value; }
        }
        /// <summary>
        /// コンテナのデータサイズ (バイト単位)
        /// </summary>
        public uint TotalSize
        {
            get { return totalSize; }
            set { totalSize = value; }
        }
        /// <summary>
        /// パケットのデータサイズ
        /// </summary>
        public uint Size
        {
            get { return size; }
            set { size = value; }
        }
        /// <summary>
        /// コンテナ中の位置
        /// </summary>
        public uint Offset
        {
            // Byte position of this slice inside the whole container; with 4-byte slices, the
            // slice at index 2 has offset 8.
            get { return offset; }
            set { offset = value; }
        }
        /// <summary>
        /// リクエストのID。このIDは、リトランスミッションリクエストの宛先を指す番号となる;
        /// </summary>
        public uint RequiestID
        {
            get { return requiestID; }
            set { requiestID = value; }
        }
        /// <summary>
        /// パケットのシグネチャ
        /// </summary>
        public byte[] Identity
        {
            // Forwards to the shared KmdBase, so this and the other base-header properties below
            // read and write the same object that the private constructor received or the public
            // one built.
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
        private ContainerPacket(KmdBase kmdBase)
        {
            this.kmdBase = kmdBase;
        }

        /// <summary>
        /// 外部公開用のコンストラクタ
        /// </summary>
        /// <param name="uuid">送信元UUID</param>
        public ContainerPacket(Guid uuid)
        {
            // The header size given to KmdBase is the full 64 bytes, 32 for the common header plus
            // 32 for this class's fields, and the data type is this class's own identifier.
            kmdBase = new KmdBase(PACKET_SIZE,  uuid,DataIdentify);
            // Replaces the version that KmdBase's constructor took from the resources with the
            // fixed value 200 for this packet kind.
            this.kmdBase.Version = 200;
        }

        /// <summary>
        /// パケットデータストリームに書き込みを行う
        /// </summary>
        /// <param name="s">パケットデータの書き込みを行うストリーム</param>
        public void WriteStream(System.IO.Stream s)
        {
            
            // The common header goes first, so a reader can read it alone, look at its data type
            // and then pass it to FromStream as bs.
            kmdBase.WriteStream(s);

            // Fails if the container data identifier was never assigned, because the field starts
            // out null.
            s.Write(countainerDataIdentity, 0, countainerDataIdentity.Length);
            PacketHelper.WriteUInt32(s, containerID);
            PacketHelper.WriteUInt32(s, sequenceIndex);
            PacketHelper.WriteUInt32(s, sequenceCount);
            PacketHelper.WriteUInt32(s, totalSize);
            PacketHelper.WriteUInt32(s, size);
            PacketHelper.WriteUInt32(s, offset);
            PacketHelper.WriteUInt32(s, requiestID);

        }

        /// <summary>
        /// パケットデータストリームから読み込みを行う
        /// </summary>
        /// <param name="s">パケットデータの読み込みを行うストリーム</param>
        /// <param name="bs">データ情報の基本部分</param>
        /// <returns>読み込みを行ったデータ情報</returns>
        public static ContainerPacket FromStream(System.IO.Stream s,KmdBase bs)
        {
            ContainerPacket ret=null;
            // When bs is null the common header is still on the stream and is read here; otherwise
            // the caller has already consumed it, and the stream must be positioned right after
            // it.
            if (bs == null)
            {
                ret = new ContainerPacket(KmdBase.FromStream(s));
            }
            else
            {
                ret = new ContainerPacket(bs);
            }
            // Reads in exactly the order WriteStream writes; each call consumes the next bytes of
            // the stream, so reordering any of these lines would mix up the fields.
            ret.countainerDataIdentity = new byte[4];
            Communication.PacketHelper.ReadFully(s, ret.countainerDataIdentity);
            ret.containerID = PacketHelper.UInt32FromStream(s);
            ret.sequenceIndex = PacketHelper.UInt32FromStream(s);
            ret.sequenceCount = PacketHelper.UInt32FromStream(s);
            ret.totalSize = PacketHelper.UInt32FromStream(s);
            ret.size = PacketHelper.UInt32FromStream(s);
            ret.offset = PacketHelper.UInt32FromStream(s);
            ret.requiestID = PacketHelper.UInt32FromStream(s);

            return ret;
        }

        /// <summary>
        /// パケットの種類をバイト配列で表わしたもの
        /// </summary>
        public static readonly byte[] DataIdentify = PacketHelper.S2B(Resources.KMD_CONTAINER_ID);
    }
}
