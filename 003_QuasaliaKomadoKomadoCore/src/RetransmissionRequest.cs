/*
 * Asks for a container to be sent again in a 44-byte packet: the 32-byte common header followed by
 * the container's 4-byte data identifier, its container ID and its slice count. These fields have
 * the same names and wire form as the matching fields in ContainerPacket. Base-header properties
 * forward to the KmdBase instance, and WriteStream and FromStream share one field order.
 */
using System;
using Quasalia.Komado.KomadoCore.Properties;

namespace Quasalia.Komado.KomadoCore
{
    /// <summary>
    /// リトランスミッションリクエストパケットを表すクラス
    /// </summary>
    public class RetransmissionRequest : IRetransmissionRequest
    {
        #region メンバ変数、プロパティ等
        /// <summary>
        /// パケットサイズ
        /// </summary>
        public const uint PACKET_SIZE = 4 * 4 + 16 + 4 * 3;

        /// <summary>
        /// データ情報の基本部分
        /// </summary>
        private readonly KmdBase kmdBase;

        /// <summary>
        /// リトランスミット指定されているコンテナの表すパケットのデータ識別子;
        /// </summary>
        private byte[] countainerDataIdentity;

        /// <summary>
        /// リトランスミット指定されている領域がどのコンテナに属しているかを示すID;
        /// </summary>
        private uint containerID;

        /// <summary>
        /// リトランスミット指定されているコンテナ中に何個のパケットが含まれるかを示す数;
        /// </summary>
        private uint sequenceCount;

        /// <summary>
        /// リトランスミット指定されているコンテナの表すパケットのデータ識別子;
        /// </summary>
        public byte[] CountainerDataIdentity
        {
            // Written as raw bytes with no length prefix, while FromStream reads exactly 4, so it
            // must be 4 bytes long and assigned before WriteStream is called.
            get { return countainerDataIdentity; }
            set { countainerDataIdentity = value; }
        }
        /// <summary>
        /// リトランスミット指定されている領域がどのコンテナに属しているかを示すID;
        /// </summary>
        public uint ContainerID
        {
            get { return containerID; }
            set { containerID = value; }
        }
        /// <summary>
        /// リトランスミット指定されているコンテナ中に何個のパケットが含まれるかを示す数;
        /// </summary>
        public uint SequenceCount
        {
            get { return sequenceCount; }
            set { sequenceCount = value; }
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
        private RetransmissionRequest(KmdBase kmdBase)
        {
            this.kmdBase = kmdBase;
        }

        /// <summary>
        /// 外部公開用のコンストラクタ
        /// </summary>
        /// <param name="uuid">送信元UUID</param>
        public RetransmissionRequest(Guid uuid)
        {
            // The header size passed on is 44 bytes: 32 for the common header, 4 for the data
            // identifier and 8 for the two 32-bit fields.
            kmdBase = new KmdBase(PACKET_SIZE, uuid, DataIdentify);
            // Overrides the resource version with 200, the same value ContainerPacket and
            // CursorPacket use.
            this.kmdBase.Version = 200;            
        }

        /// <summary>
        /// パケットデータストリームに書き込みを行う
        /// </summary>
        /// <param name="s">パケットデータの書き込みを行うストリーム</param>
        public void WriteStream(System.IO.Stream s)
        {
            
            kmdBase.WriteStream(s);

            // This order is the wire layout: identifier, container ID, then slice count.
            s.Write(countainerDataIdentity, 0, countainerDataIdentity.Length);
            PacketHelper.WriteUInt32(s, containerID);
            PacketHelper.WriteUInt32(s, sequenceCount);

        }

        /// <summary>
        /// パケットデータストリームから読み込みを行う
        /// </summary>
        /// <param name="s">パケットデータの読み込みを行うストリーム</param>
        /// <param name="bs">データ情報の基本部分</param>
        /// <returns>読み込みを行ったデータ情報</returns>
        public static RetransmissionRequest FromStream(System.IO.Stream s, KmdBase bs)
        {
            RetransmissionRequest ret = null;
            // With bs null the common header is read first; otherwise the caller has already
            // consumed it, and the stream must be positioned at the data identifier.
            if (bs == null)
            {
                ret = new RetransmissionRequest(KmdBase.FromStream(s));
            }
            else
            {
                ret = new RetransmissionRequest(bs);
            }
            
            ret.countainerDataIdentity = new byte[4];
            Communication.PacketHelper.ReadFully(s, ret.countainerDataIdentity);
            ret.containerID = PacketHelper.UInt32FromStream(s);
            // Assigns through the property rather than the field, which has the same effect here
            // because the setter only stores the value.
            ret.SequenceCount = PacketHelper.UInt32FromStream(s);

            return ret;
        }

        /// <summary>
        /// パケットの種類をバイト配列で表わしたもの
        /// </summary>
        public static readonly byte[] DataIdentify = PacketHelper.S2B(Resources.KMD_DATA_RETRANSMISSION_REQ);
    }
}
