/*
 * Holds the common header that begins each TCP data packet: identity, header size, protocol
 * version, UUID and data type, written and read in that fixed order. Packet classes such as
 * KmdImage and KmdError wrap one instance and forward their header properties to it, so their
 * WriteStream emits this header before their own fields. GetPacketKind maps an identity, decoded
 * as ASCII, to a PacketDataKind through a table keyed by resource strings.
 */
using System;
using System.IO;
using System.Collections.Generic;

using Quasalia.Komado.KomadoCore.Properties;

namespace Quasalia.Komado.KomadoCore.Communication
{
    /// <summary>
    /// 基本となるデータパケット
    /// </summary>
    public class KmdBase : IKmdDataPacket
    {
        /// <summary>
        /// 固定パケットサイズ
        /// </summary>
        public const uint PACKET_SIZE = 32;

        #region フィールド
        private byte[] identity;
        private uint headerSize;
        private uint version;
        #endregion

        #region プロパティ
        /// <summary>
        /// 識別
        /// </summary>
        public byte[] Identity
        {
            get { return identity; }
            set { identity = value; }
        }

        /// <summary>
        /// ヘッダサイズ
        /// </summary>
        public UInt32 HeaderSize
        {
            get { return headerSize; }
            set { headerSize = value; }
        }

        /// <summary>
        /// バージョン
        /// </summary>
        public UInt32 Version
        {
            get { return version; }
            set { version = value; }
        }

        private Guid uuid = Guid.Empty;

        /// <summary>
        /// UUID
        /// </summary>
        public Guid Uuid
        {
            get { return uuid; }
            set { uuid = value; }
        }

        private byte[] dataType;

        /// <summary>
        /// データタイプ
        /// </summary>
        public byte[] DataType
        {
            get { return dataType; }
            set { dataType = value; }
        }

        #endregion

        #region ctor
        /// <summary>
        /// FromStreamで使います。
        /// </summary>
        protected KmdBase()
        {
        }

        /// <summary>
        /// ベースパケットを作る
        /// </summary>
        public KmdBase(uint s, Guid id, byte[] dt)
        {
            // Identity comes from the current PacketUtilities customizer and version from
            // PacketHelper.Version, so callers supply only the size, the UUID and the data type
            // tag.
            identity = PacketUtilities.PacketDataID;
            headerSize = s;
            version = PacketHelper.Version;
            uuid = id;
            dataType = dt;
        }
        #endregion

        #region メソッド

        /// <summary>
        /// The field order here must match FromStream. Identity and data type are written at their
        /// full array length, so the 32-byte PACKET_SIZE holds only while both are 4 bytes
        /// (4+4+4+16+4 with a 16-byte UUID).
        /// </summary>
        public void WriteStream(Stream s)
        {
            s.Write(identity, 0, identity.Length);
            PacketHelper.WriteUInt32(s, headerSize);
            PacketHelper.WriteUInt32(s, version);
            PacketHelper.WriteGuid(s, uuid);
            s.Write(dataType, 0, dataType.Length);
        }

        /// <summary>
        /// ストリームから生成
        /// </summary>
        public static KmdBase FromStream(Stream s)
        {
            KmdBase bs = new KmdBase();
            // The identity and data type buffers are fixed at 4 bytes, so FromStream always
            // consumes the same header length whatever the packet kind.
            bs.identity = new byte[4];
            PacketHelper.ReadFully(s, bs.identity);
            bs.headerSize = PacketHelper.UInt32FromStream(s);
            bs.version = PacketHelper.UInt32FromStream(s);
            bs.uuid = PacketHelper.GuidFromStream(s);
            bs.dataType = new byte[4];
            PacketHelper.ReadFully(s, bs.dataType);
            return bs;
        }

        /// <summary>
        /// TCPパケットのIdentityから、
        /// パケットタイプを返す
        /// </summary>
        public static PacketDataKind GetPacketKind(byte[] bytes)
        {
            string id = System.Text.Encoding.ASCII.GetString(bytes);
            // An unknown identity yields Undefined instead of throwing.
            if (!packetDataKindDic.ContainsKey(id))
                return PacketDataKind.Undefined;
            return packetDataKindDic[id];
        }

        /// <summary>
        /// Each resource string must be distinct, because the collection initializer calls Add and
        /// a duplicate key would make the type's static initialization fail.
        /// </summary>
        private static readonly Dictionary<string, PacketDataKind> packetDataKindDic = new Dictionary<string, PacketDataKind>() {
            {Resources.KMD_DATA_IMAGE, PacketDataKind.Image1},
            {Resources.KMD_DATA_IMAGE2, PacketDataKind.Image2},
            {Resources.KMD_DATA_IMAGE3, PacketDataKind.Image3 },
            {Resources.KMD_DATA_ERROR, PacketDataKind.Error },
            {Resources.KMD_DATA_CURSOR, PacketDataKind.Cursor },
            {Resources.KMD_DATA_CONTAINER, PacketDataKind.Container },
            {Resources.KMD_DATA_RETRANSMISSION_REQ, PacketDataKind.RetransmissionReq },
            {Resources.KMD_DATA_SPLIT_IMAGE, PacketDataKind.FragmentsImage },
            {Resources.KMD_DATA_INFO, PacketDataKind.HostInformation },
            {Resources.KMD_DATA_MTOUCH, PacketDataKind.MToutch },
            {Resources.KMD_DATA_TOUCH_INFO, PacketDataKind.TouchInformation },
            {Resources.KMD_DATA_KBD, PacketDataKind.Keyboard},
        };
        #endregion

    }
}
