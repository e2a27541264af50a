/*
 * Carries a device's name, host and host OS version numbers and an OS identifier as a fixed-layout
 * KMD packet. Its header has size PACKET_SIZE (304) and the device-info data identifier.
 * WriteStream writes the header, then the name, then eight UInt32 values, and FromStream reads
 * them back in the same order. FromStream reads the header itself only when the caller has not
 * already done so. The protected default constructor exists for FromStream, which replaces its
 * placeholder header with the one it reads or is given.
 */
using System;
using System.IO;

namespace Quasalia.Komado.KomadoCore.Communication
{
    /// <summary>
    /// デバイス情報
    /// </summary>
    public class KmdDeviceInformation : IKmdDeviceInformation
    {
        /// <summary>
        /// データサイズ
        /// </summary>
        public const uint PACKET_SIZE = 304;

        /// <summary>
        /// KMDベースクラス
        /// </summary>
        private KmdBase kmdBase;

        /// <summary>
        /// データ種別
        /// </summary>
        public static readonly byte[] DataIdentify = PacketHelper.S2B(Quasalia.Komado.KomadoCore.Properties.Resources.KMD_DATA_INFO);

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="id">UUID</param>
        public KmdDeviceInformation(Guid id)
            : base()
        {
            // The header records 304 as its size, together with the device-info identifier.
            this.kmdBase = new KmdBase(PACKET_SIZE, id, DataIdentify);
        }

        /// <summary>
        /// デフォルトコンストラクタ
        /// </summary>
        protected KmdDeviceInformation()
            : base()
        {
            // A placeholder header with an empty sender ID. FromStream always overwrites it.
            this.kmdBase = new KmdBase(PACKET_SIZE, Guid.Empty, DataIdentify);
        }

        #region IKmdDeviceInformationインターフェースの実装

        /// <summary>
        /// デバイス名
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// デバイスOSのメジャーバージョン
        /// </summary>
        public uint VersionMajorOfHost { get; set; }

        /// <summary>
        /// デバイスOSのマイナーバージョン
        /// </summary>
        public uint VersionMinorOfHost { get; set; }

        /// <summary>
        /// デバイスOSのビルド番号
        /// </summary>
        public uint VersionBuildOfHost { get; set; }

        /// <summary>
        /// Komadoのバージョン
        /// </summary>
        public uint VersionReleaseOfHost { get; set; }

        /// <summary>
        /// OS識別子
        /// </summary>
        public HostOS HostOS { get; set; }

        /// <summary>
        /// OSのメジャーバージョン
        /// </summary>
        public uint VersionMajorOfHostOS { get; set; }

        /// <summary>
        /// OSのマイナーバージョン
        /// </summary>
        public uint VersionMinorOfHostOS { get; set; }

        /// <summary>
        /// OSビルド番号
        /// </summary>
        public uint VersionBuildOfHostOS { get; set; }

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
            // The name comes first, before the numeric fields, and FromStream reads it with the
            // matching FixedStringFromStream.
            PacketHelper.WriteFixedString(s, this.Name);
            PacketHelper.WriteUInt32(s, this.VersionMajorOfHost);
            PacketHelper.WriteUInt32(s, this.VersionMinorOfHost);
            PacketHelper.WriteUInt32(s, this.VersionBuildOfHost);
            PacketHelper.WriteUInt32(s, this.VersionReleaseOfHost);
            // The OS identifier travels as its underlying number, between the four host version
            // fields and the three OS version fields.
            PacketHelper.WriteUInt32(s, (uint) this.HostOS);
            PacketHelper.WriteUInt32(s, this.VersionMajorOfHostOS);
            PacketHelper.WriteUInt32(s, this.VersionMinorOfHostOS);
            PacketHelper.WriteUInt32(s, this.VersionBuildOfHostOS);
        }
        
        /// <summary>
        /// ストリームからKmdDeviceInformationを作成する。
        /// </summary>
        /// <param name="s">ストリーム</param>
        /// <param name="bs">KmdBase</param>
        /// <returns>KmdDeviceInformationクラスのインスタンス</returns>
        public static KmdDeviceInformation FromStream(Stream s, KmdBase bs)
        {
            KmdDeviceInformation result = new KmdDeviceInformation();
            // A null bs means the header is still in the stream and is read first. Otherwise the
            // stream must already be positioned at the name.
            if (bs == null)
            {
                result.kmdBase = KmdBase.FromStream(s);
            }
            else
            {
                result.kmdBase = bs;
            }
            
            result.Name = PacketHelper.FixedStringFromStream(s);
            result.VersionMajorOfHost = PacketHelper.UInt32FromStream(s);
            result.VersionMinorOfHost = PacketHelper.UInt32FromStream(s);
            result.VersionBuildOfHost = PacketHelper.UInt32FromStream(s);
            result.VersionReleaseOfHost = PacketHelper.UInt32FromStream(s);
            // The cast does not check the value, so an OS number with no HostOS member is kept as
            // a raw value.
            result.HostOS = (HostOS)PacketHelper.UInt32FromStream(s);
            result.VersionMajorOfHostOS = PacketHelper.UInt32FromStream(s);
            result.VersionMinorOfHostOS = PacketHelper.UInt32FromStream(s);
            result.VersionBuildOfHostOS = PacketHelper.UInt32FromStream(s);

            return result;
        }
        #endregion
    }
}
