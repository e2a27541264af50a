/*
 * Represents the HELLO command, which carries only the fields common to all commands. ToBytes
 * writes the base command text followed by CRLF, encoded as ASCII. FromParameters sets nothing
 * beyond what BaseCommand.FromParameters fills.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace Quasalia.Komado.KomadoCore.Communication
{
    /// <summary>
    /// HELLO命令
    /// </summary>
    public class HelloCommand : BaseCommand
    {
        /// <summary>
        /// コマンド文字列
        /// </summary>
        public const string CMD = "HELLO";

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public HelloCommand()
            : base(CommandKind.Hello)
        {
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="version">バージョン文字列</param>
        /// <param name="uuid">相手先UUID</param>
        public HelloCommand(int version, Guid uuid)
            : base(CommandKind.Hello, version, uuid)
        {
        }

        /// <summary>
        /// HELLOコマンドをバイト列に変換する。
        /// </summary>
        /// <returns>HELLOコマンドを変換したバイト列</returns>
        public override byte[] ToBytes()
        {
            StringBuilder str = new StringBuilder();
            MakeBaseCommandString(CMD, str);
            // Unlike GET, nothing is appended between the base fields and the terminating CRLF.
            str.Append("\r\n");
            return Encoding.ASCII.GetBytes(str.ToString());
        }

        /// <summary>
        /// 指定したキーバリューペアのセットからHELLO命令を作る。
        /// </summary>
        /// <param name="prms">キーバリューペアのセット</param>
        /// <returns>変換したオブジェクト</returns>
        public static HelloCommand FromParameters(IDictionary<string, string> prms)
        {
            HelloCommand cmd = new HelloCommand();
            // No HELLO-specific keys are looked up, so any extra parameters are left unread.
            BaseCommand.FromParameters(cmd, prms);
            return cmd;
        }
    }
}
