/*
 * Represents the reply to a discovery yell: the common UDP part followed by a 32-bit flag telling
 * whether the host needs a password, 268+4 = 272 bytes. It is built either by MakeReply, with the
 * reply identity, or by FromStream, from a common part the caller has already parsed. Header
 * properties pass through to that shared KmdUdpCommon.
 */
using System;
using System.IO;

using Quasalia.Komado.KomadoCore.Properties;


namespace Quasalia.Komado.KomadoCore.Communication
{
    /// <summary>
    /// イエルパケット
    /// </summary>
    public class KmdUdpIamHere : IKmdUdpPacket, IKmdUdpIamHere
    {
        /// <summary>
        /// パケットサイズ
        /// </summary>
        public const uint PACKET_SIZE = 272;

        private readonly KmdUdpCommon kmdUdpCommon;

        /// <summary>
        /// The private constructor leaves MakeReply and FromStream as the only ways to build an
        /// instance.
        /// </summary>
        private KmdUdpIamHere(KmdUdpCommon kmdUdpBase)
        {
            kmdUdpCommon = kmdUdpBase;
        }

        /// <summary>
        /// （共通）パケットを返す
        /// </summary>
        public IKmdUdpPacket Common
        {
            // This is the same instance that holds the header, so changes made through it show up
            // in this packet.
            get { return kmdUdpCommon; }
        }

        /// <summary>
        /// ストリームから復元
        /// </summary>
        public static KmdUdpIamHere FromStream(KmdUdpCommon common, Stream s)
        {
            // Only a value of exactly 1 means a password is needed; 0, 2 or any other value reads
            // as false.
            return new KmdUdpIamHere(common) { IsNeedsPassword = PacketHelper.UInt32FromStream(s) == 1 };
        }

        /// <summary>
        /// イエル応答を作る
        /// </summary>
        public static KmdUdpIamHere MakeReply(Guid id, string name, bool isNeedsPassword)
        {
            // The reply identity and the 272 size go into the common part, with the name written
            // after the 28-byte header.
            return new KmdUdpIamHere(new KmdUdpCommon(PacketUtilities.PacketReplayID, id, PACKET_SIZE, name)) { IsNeedsPassword = isNeedsPassword};
        }

        /// <summary>
        /// パスワードが必要かどうか
        /// </summary>
        public bool IsNeedsPassword
        {
            get;
            set;
        }

        #region IKmdUdpPacket メンバ
        /// <summary>
        /// UDPパケットのタイプ
        /// </summary>
        public UdpPacketKind KindIdentity
        {
            get
            {
                return kmdUdpCommon.KindIdentity;
            }
        }

        /// <summary>
        /// 識別情報
        /// </summary>
        public byte[] Identity
        {
            get { return kmdUdpCommon.Identity; }
            set { kmdUdpCommon.Identity = value; }
        }

        /// <summary>
        /// パケットの大きさ
        /// </summary>
        public UInt32 HeaderSize
        {
            get { return kmdUdpCommon.HeaderSize; }
            set { kmdUdpCommon.HeaderSize = value; }
        }

        /// <summary>
        /// ProtocolVersion
        /// </summary>
        public UInt32 Version
        {
            get { return kmdUdpCommon.Version; }
            set { kmdUdpCommon.Version = value; }
        }

        /// <summary>
        /// クライアントと識別するためのGUID
        /// </summary>
        public Guid Uuid
        {
            get { return kmdUdpCommon.Uuid; }
            set { kmdUdpCommon.Uuid = value; }
        }

        /// <summary>
        /// ホスト名
        /// </summary>
        public string Name
        {
            get { return kmdUdpCommon.Name; }
            set { kmdUdpCommon.Name = value; }
        }

        /// <summary>
        /// パケットを数値に変換する。
        /// </summary>
        public void WriteStream(Stream s)
        {
            kmdUdpCommon.WriteStream(s);

            // The flag follows the common part as 1 or 0, the form FromStream reads back.
            PacketHelper.WriteUInt32(s, IsNeedsPassword ? 1u : 0u);
        }
        #endregion

    }
}
