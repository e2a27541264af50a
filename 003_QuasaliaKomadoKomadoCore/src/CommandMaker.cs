using System;
using System.Collections.Generic;
using System.Text;


namespace Quasalia.Komado.KomadoCore
{
    /// <summary>
    /// 文字列からコマンドを生成するクラス。
    /// </summary>
    public static class CommandMaker
    {
        /// <summary>
        /// コマンド文字列の制限。64kBまで。
        /// </summary>
        public const int COMMAND_STR_LIMIT = 65536;

        /// <summary>
        /// バイト配列からコマンドを生成する。
        /// </summary>
        /// <param name="bytes">buffer 中のバイト数を読み取る byte 配列。</param>
        /// <param name="offset">読み取りを開始する、buffer 内の 0 から始まるバイト オフセット。</param>
        /// <param name="size">読み取る、最大のバイト数。</param>
        /// <returns>
        /// コマンド。
        /// </returns>
        /// <exception cref="System.ArgumentNullException">
        /// buffer パラメータが null の場合。
        /// </exception>
        /// <exception cref="System.ArgumentOutOfRangeException">
        /// offset パラメータが 0 未満の場合。
        /// または、offset パラメータが buffer の長さを超えます。
        /// または、size パラメータが 0 未満の場合。
        /// またはsize パラメータが、offset パラメータの値を引いた buffer の長さを超えます。
        ///  </exception>
        /// <exception cref="System.FormatException">
        /// CR-LFで終了していない場合。
        /// または、既知のコマンドではない場合。
        /// </exception>
        public static IKomadoCommand FromBytes(byte[] bytes, int offset, int size)
        {
            // The offset check comes before size checks so that offset >= bytes.Length is reported
            // on its own. An empty array therefore always fails here.
            if (offset < 0)
            {
                throw new System.ArgumentOutOfRangeException("offset パラメータが 0 未満です。");
            }
            if (offset >= bytes.Length)
            {
                throw new System.ArgumentOutOfRangeException("offset パラメータが buffer の長さを超えています。 ");
            }
            if (size < 0)
            {
                throw new System.ArgumentOutOfRangeException("size パラメータが 0 未満です。");
            }
            if (size > bytes.Length - offset)
            {
                throw new System.ArgumentOutOfRangeException("size パラメータが、offset パラメータの値を引いた buffer の長さを超えています。");
            }
            // At least two bytes are needed for the CR-LF terminator. This also keeps FromString
            // from indexing below zero.
            if (size < 2)
            {
                throw new System.FormatException("CR-LFで終了していません。");
            }
            // ASCII decoding turns any byte above 0x7F into '?', so non-ASCII input reaches the
            // parser altered.
            return FromString(System.Text.Encoding.ASCII.GetString(bytes, offset, size));
        }

        /// <summary>
        /// 文字列からコマンドを生成する。
        /// </summary>
        /// <param name="strCmd">コマンド文字列。CR-LFで終わっている必要がある。</param>
        /// <returns>コマンド。</returns>
        /// <exception cref="System.FormatException">不正なコマンドである場合。</exception>
        public static IKomadoCommand FromString(string strCmd)
        {
            // CR-LFでおわっていないと行かん。
            if (strCmd[strCmd.Length-2] != '\r'
                || strCmd[strCmd.Length-1] != '\n' )
            {
                throw new FormatException("CR-LFで終了していません。");
            }

            // パース
            CommandParseResults parsed = ParseCommandLine(strCmd);
            // GET is the only known command, and the match is case-sensitive.
            if (GetCommand.CMD == parsed.command)
            {
                // GET要求
                return GetCommand.FromParameters(parsed.parameters);
            }
            else
            {
                throw new FormatException("未知のコマンドです");
            }
        }

        /// <summary>
        /// ANYnnn/para1=val1/para2=val2..... 形式の文字列を解析する。
        /// </summary>
        /// <param name="str">解析対象文字列。</param>
        /// <returns>コマンド文字列と、パラメータテーブル。</returns>
        public static CommandParseResults ParseCommandLine(string str)
        {
            // Splitting on CR and LF as well as '/' makes the trailing "\r\n" produce empty parts,
            // which are skipped below because they hold no '='.
            string[] parts = str.Split(new char[] { '/', '\r', '\n' });
            // String.Split never returns an empty array, so this branch is never taken in
            // practice.
            if (parts.Length == 0)
            {
                throw new FormatException("正しいコマンド文字列ではありません");
            }
            CommandParseResults res;
            res.command = parts[0];

            Dictionary<string, string> dict = new Dictionary<string, string>();
            for (int i = 1; i < parts.Length; ++i)
            {
                // A value containing '=' is cut at its second '=', and parts without any '=' are
                // dropped silently.
                string[] eqParts = parts[i].Split(new char[] { '=' });
                if (eqParts.Length >= 2)
                {
                    // Add throws ArgumentException when a key is repeated, so a command naming the
                    // same parameter twice is rejected.
                    dict.Add(eqParts[0].Trim(), eqParts[1].Trim());
                }
            }
            res.parameters = dict;
            return res;
        }

        /// <summary>
        /// コマンド文字列解析結果。
        /// </summary>
        public struct CommandParseResults
        {
            /// <summary>
            /// コマンド文字列。
            /// </summary>
            public string command;
            /// <summary>
            /// パラメータテーブル。
            /// </summary>
            public IDictionary<string, string> parameters;
        }
    }
}
