/*
 * Forms the common part of the UDP discovery packets: identity, size, version and UUID (28 bytes),
 * followed by a fixed-length name. FromStream reads the name only when at least
 * PacketHelper.SizeOfName bytes remain. A shorter datagram leaves whatever name the instance
 * already had, which is null for a fresh one. KmdUdpNameResolution inherits from this class, while
 * KmdUdpIamHere wraps an instance and appends a password flag after it.
 */
using System;
using System.IO;

using Quasalia.Komado.KomadoCore.Properties;

namespace Quasalia.Komado.KomadoCore.Communication
{
    /// <summary>
    /// UDPパケットの基本パケット
    /// </summary>
    public class KmdUdpCommon : IKmdUdpPacket
    {
        /// <summary>
        /// ヘッダ部分のサイズ 
        /// </summary>
        public const uint PACKET_HEADER_SIZE = 28;

        #region フィールド
        private byte[] identity;
        private UInt32 headerSize;
        private UInt32 version;
        private string name;

        /// <summary>
        /// UUID
        /// </summary>
        private Guid uuid = Guid.Empty;

        /// <summary>
        /// FromStreamで使います。
        /// </summary>
        protected KmdUdpCommon() { }

        /// <summary>
        /// パケットを生成する
        /// </summary>
        public KmdUdpCommon(byte[] udpID, Guid id, uint size, string name)
        {
            // Version is always taken from PacketHelper.Version rather than from the caller.
            identity = udpID;
            headerSize = size;
            version = PacketHelper.Version;
            uuid = id;
            this.name = name;
        }

        #endregion

        #region 復元系

        /// <summary>
        /// 受信したパケットを復元する
        /// </summary>
        public static KmdUdpCommon FromStream(Stream s)
        {
            // A fresh instance is filled in place by the overload below.
            return FromStream(s, new KmdUdpCommon());
        }

        /// <summary>
        /// パケットの復元処理
        /// </summary>
        public static KmdUdpCommon FromStream(Stream s, KmdUdpCommon instance)
        {
            //識別
            instance.identity = new byte[4];
            s.Read(instance.identity, 0, 4);
            //パケットサイズ
            instance.headerSize = PacketHelper.UInt32FromStream(s);
            //バージョン
            instance.version = PacketHelper.UInt32FromStream(s);
            //UUID
            instance.uuid = PacketHelper.GuidFromStream(s);
            //ここまでで28

            if (s.Length - s.Position >= PacketHelper.SizeOfName)
            {
                //名前
                instance.name = PacketHelper.FixedStringFromStream(s);
            }

            return instance;
        }

        #endregion

        #region メソッド

        /// <summary>
        /// パケットへ
        /// </summary>
        public void ToStream(Stream s)
        {
            // ToStream and WriteStream write the same fields, except that ToStream always writes 4
            // identity bytes while WriteStream writes the identity's full length.
            s.Write(identity, 0, 4);
            PacketHelper.WriteUInt32(s, headerSize);
            PacketHelper.WriteUInt32(s, version);
            PacketHelper.WriteGuid(s, uuid);
            PacketHelper.WriteFixedString(s, name);
        }
        #endregion

        #region IKmdUdpPacket メンバ
        /// <summary>
        /// UDPパケットのタイプ
        /// </summary>
        public UdpPacketKind KindIdentity
        {
            get
            {
                // The kind is worked out again from the identity bytes on each read, through the
                // current packet identifier customizer at offset 0.
                return PacketUtilities.CheckNameResolvePacket(Identity, 0);
            }
        }

        /// <summary>
        /// 識別情報
        /// </summary>
        public byte[] Identity
        {
            get { return identity; }
            set { identity = value; }
        }

        /// <summary>
        /// パケットの大きさ
        /// </summary>
        public UInt32 HeaderSize
        {
            get { return headerSize; }
            set { headerSize = value; }
        }

        /// <summary>
        /// ProtocolVersion
        /// </summary>
        public UInt32 Version
        {
            get { return version; }
            set { version = value; }
        }

        /// <summary>
        /// クライアントと識別するためのGUID
        /// </summary>
        public Guid Uuid
        {
            get { return uuid; }
            set { uuid = value; }
        }

        /// <summary>
        /// ホスト名
        /// </summary>
        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        /// <summary>
        /// パケットを数値に変換する。
        /// </summary>
        public void WriteStream(Stream s)
        {
            s.Write(identity, 0, identity.Length);
            PacketHelper.WriteUInt32(s, headerSize);
            PacketHelper.WriteUInt32(s, version);
            PacketHelper.WriteGuid(s, uuid);
            PacketHelper.WriteFixedString(s, name);
        }
        #endregion
    }
}
