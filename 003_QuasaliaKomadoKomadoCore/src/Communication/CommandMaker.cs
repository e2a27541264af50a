/*
 * Turns a received command line into an IKomadoCommand. FromBytes checks the range and decodes the
 * bytes as ASCII. FromString requires the trailing CR-LF, calls ParseCommandLine, and hands the
 * parsed name-value pairs to the command class chosen by the name. A line has the form
 * NAME/key=value/key=value followed by CR-LF.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace Quasalia.Komado.KomadoCore.Communication {
    /// <summary>
    /// コマンドの作成、解析を担うクラス
    /// </summary>
    public static class CommandMaker {
        /// <summary>
        /// コマンド長制限
        /// </summary>
        public const int COMMAND_STR_LIMIT = 65536;

        /// <summary>
        /// バイト配列からコマンドの作成を行う
        /// </summary>
        /// <param name="bytes">解釈するbyte配列</param>
        /// <param name="offset">解釈の開始位置のオフセットを返す</param>
        /// <param name="size">解釈する範囲</param>
        /// <returns>作成されたコマンド</returns>
        public static IKomadoCommand FromBytes(byte[] bytes, int offset, int size) {
            // The range checks run before decoding. A bad offset or size is reported as
            // ArgumentOutOfRangeException, and a size under 2, too short to hold CR-LF, as
            // FormatException.
            if (offset < 0) {
                throw new ArgumentOutOfRangeException("offset パラメータが 0 未満です。");
            }
            if (offset >= bytes.Length) {
                throw new ArgumentOutOfRangeException("offset パラメータが buffer の長さを超えています。 ");
            }
            if (size < 0) {
                throw new ArgumentOutOfRangeException("size パラメータが 0 未満です。");
            }
            if (size > (bytes.Length - offset)) {
                throw new ArgumentOutOfRangeException("size パラメータが、offset パラメータの値を引いた buffer の長さを超えています。");
            }
            if (size < 2) {
                throw new FormatException("CR-LFで終了していません。");
            }

            // Encoding.ASCII turns any byte above 0x7F into '?', so only ASCII commands survive
            // decoding unchanged.
            return FromString(Encoding.ASCII.GetString(bytes, offset, size));
        }

        /// <summary>
        /// 文字列から解析する
        /// </summary>
        /// <param name="strCmd">解析する文字列</param>
        /// <returns>作成されたコマンド</returns>
        public static IKomadoCommand FromString(string strCmd) {
            if (strCmd[strCmd.Length - 2] != '\r' || strCmd[strCmd.Length - 1] != '\n') {
                throw new FormatException("CR-LFで終了していません。");
            }

            CommandParseResults parsed = ParseCommandLine(strCmd);

            // Names are matched exactly and case-sensitively against everything before the first
            // '/', CR or LF. For HELLO followed by CR-LF that is "HELLO"; any other name, such as
            // "get", ends in FormatException.
            if ("GET" == parsed.command) {
                return GetCommand.FromParameters(parsed.parameters);
            }
            if ("DISCONNECT" == parsed.command) {
                return DisconnectCommand.FromParameters(parsed.parameters);
            }
            if ("PACKET" == parsed.command) {
                return PacketCommand.FromParameters(parsed.parameters);
            }
            if ("HELLO" == parsed.command) {
                return HelloCommand.FromParameters(parsed.parameters);
            }

            throw new FormatException("未知のコマンドです");
        }

        /// <summary>
        /// 解析したコマンドの構造体
        /// </summary>
        public struct CommandParseResults {
            /// <summary>
            /// コマンドの種類
            /// </summary>
            public string command;
            public IDictionary<string, string> parameters;
        }

        /// <summary>
        /// コマンドの解析を行う
        /// </summary>
        /// <param name="str">解析する文字列</param>
        /// <returns>解析された結果</returns>
        public static CommandParseResults ParseCommandLine(string str) {
            // Example: "GET/a=1/b = 2" plus CR-LF splits into GET, a=1, b = 2 and two empty
            // pieces. The empty pieces have no '=' and are skipped, and trimming gives a=1 and
            // b=2.
            string[] piece = str.Split(new char[] { '/', '\r', '\n' });
            if (piece.Length == 0) {
                throw new FormatException("正しいコマンド文字列ではありません");
            }

            CommandParseResults ret;
            ret.command = piece[0];

            var dic = new Dictionary<string, string>();
            for (int i = 1; i < piece.Length; i++) {
                // Only the first '=' separates key from value, so "k=x=y" yields key k and value
                // "x=y".
                int pos = piece[i].IndexOf('=');
                if (pos == -1) {
                    continue;
                }
                try {
                    string key = piece[i].Substring(0, pos);
                    string value = piece[i].Substring(pos + 1, piece[i].Length - pos - 1);
                    // A key that repeats after trimming makes Dictionary.Add throw
                    // ArgumentException, which the catch below does not handle.
                    dic.Add(key.Trim(), value.Trim());
                } catch (ArgumentOutOfRangeException) {
                    // 何もしない
                }
            }
            ret.parameters = dic;

            return ret;
        }
    }
}
