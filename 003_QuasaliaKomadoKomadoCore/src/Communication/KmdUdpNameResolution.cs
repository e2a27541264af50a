/*
 * Builds and reads the discovery yell: a KmdUdpCommon whose identity is the yell ID and whose size
 * field is 268, the 28-byte common header plus 240 bytes for the fixed-length name.
 */
using System;
using System.IO;

using Quasalia.Komado.KomadoCore.Properties;

namespace Quasalia.Komado.KomadoCore.Communication
{
    /// <summary>
    /// 名前解決パケット
    /// </summary>
    public class KmdUdpNameResolution : KmdUdpCommon
    {
        /// <summary>
        /// 固定パケットサイズ
        /// </summary>
        public const uint PACKET_SIZE = 268;

        /// <summary>
        /// FromStream用
        /// </summary>
        protected KmdUdpNameResolution()
        {
        }

        /// <summary>
        /// イエルパケットを作る
        /// </summary>
        public static KmdUdpNameResolution MakeYell(Guid id, string name)
        {
            // The identity comes from the customizer's yell ID at call time.
            return new KmdUdpNameResolution(PacketUtilities.PacketYellID, id, name);
        }

        /// <summary>
        /// ストリームから復元
        /// </summary>
        public static KmdUdpNameResolution FromStream(Stream s)
        {
            KmdUdpNameResolution readInstance = new KmdUdpNameResolution();
            // The base method fills the derived instance in place, so its return value is not
            // needed; the size field is taken from the stream, not forced to 268.
            KmdUdpCommon.FromStream(s, readInstance);
            return readInstance;
        }

        /// <summary>
        /// パケットを作る
        /// </summary>
        protected KmdUdpNameResolution(byte[] udpID, Guid id, string name)
            : base(udpID, id, PACKET_SIZE, name)
        {
        }
    }
}
