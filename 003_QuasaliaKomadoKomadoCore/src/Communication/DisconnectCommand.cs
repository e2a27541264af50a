using System;
using System.Collections.Generic;
using System.Text;
using Quasalia.Komado.KomadoCore.Properties;
using System.Linq;

namespace Quasalia.Komado.KomadoCore.Communication
{
    /// <summary>
    /// _T("DISCONNECT")を表現するクラス
    /// </summary>
    public class DisconnectCommand : BaseCommand
    {
        /// <summary>
        /// Command=DISCONNECTの定数文字列
        /// </summary>
        public const string CMD = "DISCONNECT";

        /// <summary>
        /// Cause=CAUSEの定数文字列
        /// </summary>
        public const string CAUSE = "CAUSE";

        /// <summary>
        /// Disconnectのコンストラクタ
        /// </summary>
        public DisconnectCommand()
            : base(CommandKind.Notify)
        {
            // Other is the default, so a parsed command with a missing or unreadable CAUSE reports
            // Other.
            Cause = DisconnectCause.Other;
        }

        /// <summary>
        /// 切断要求を生成します。
        /// </summary>
        /// <param name="version">クライアント側が保持するバージョン番号</param>
        /// <param name="uuid">ホスト識別用UUID</param>
        /// <param name="cause">切断理由</param>
        public DisconnectCommand(int version, Guid uuid, DisconnectCause cause)
            : base(CommandKind.Notify, version, uuid)
        {
            Cause = cause;
        }

        /// <summary>
        /// 切断理由を表現する定数
        /// </summary>
        public enum DisconnectCause
        {
            /// <summary>
            /// その他の原因
            /// </summary>
            Other,

            /// <summary>
            /// ユーザー要請
            /// </summary>
            User,

            /// <summary>
            /// 体験版の制限
            /// </summary>
            TrialTimeout,

            /// <summary>
            /// 一時停止
            /// </summary>
            Pause,

            /// <summary>
            /// 復帰不能なエラー
            /// </summary>
            Error
        }

        /// <summary>
        /// 切断理由
        /// </summary>
        public DisconnectCause Cause
        {
            get;
            set;
        }

        /// <summary>
        /// この要求をバイト配列に変換します。
        /// </summary>
        /// <returns>この要求を表現したバイト配列</returns>
        public override byte[] ToBytes()
        {
            StringBuilder sb = new StringBuilder();

            MakeBaseCommandString(CMD, sb);
            AppendStruct(sb, CAUSE, (int)Cause);

            // CRLF terminates the command line.
            sb.Append("\r\n");

            return Encoding.ASCII.GetBytes(sb.ToString());
        }

        /// <summary>
        /// HTTP-Query文字列からコマンドを取得します。
        /// </summary>
        /// <param name="prms">HTTP-Query文字列</param>
        /// <returns>コマンド</returns>
        public static DisconnectCommand FromParameters(IDictionary<string, string> prms)
        {
            DisconnectCommand cmd = new DisconnectCommand();
            FromParameters(cmd, prms);

            if (prms.Keys.Contains(CAUSE))
            {
                try
                {
                    // A non-numeric value leaves the default Other; a numeric value outside the
                    // enum is still cast and kept.
                    // The parse and cast sit inside the try, so a failed parse is swallowed and
                    // the command is still returned.
                    cmd.Cause = (DisconnectCause)int.Parse(prms[CAUSE]);
                }
                catch
                {
                }
            }

            return cmd;
        }
    }
}
