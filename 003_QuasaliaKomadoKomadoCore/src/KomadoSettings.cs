/*
 * Exposes the default TCP and UDP ports and the UDP receive timeout by parsing resource strings;
 * each property parses again on every read and throws FormatException if the resource text is not
 * a whole number.
 */
using Quasalia.Komado.KomadoCore.Properties;

namespace Quasalia.Komado.KomadoCore
{
    /// <summary>
    /// コマンドに関連する各設定値を格納する構造体クラス
    /// </summary>
    public static class KomadoSettings
    {
        /// <summary>
        /// 接続するポート。
        /// </summary>
        public static int DefaultTcpPort
        {
            get { return int.Parse(Resources.KMD_DEFAULT_TCP_PORT); }
        }

        /// <summary>
        /// ネットワークの定期通知に使うUDPポート。
        /// </summary>
        public static int DefaultUdpPort
        {
            get { return int.Parse(Resources.KMD_DEFAULT_UDP_PORT); }
        }

        /// <summary>
        /// ネットワークの定期通知を受信するタイムアウト。
        /// </summary>
        public static int UdpYellReceiveTimeout
        {
            get { return int.Parse(Resources.KMD_YELL_TIMEOUT); }
        }

    }
}
