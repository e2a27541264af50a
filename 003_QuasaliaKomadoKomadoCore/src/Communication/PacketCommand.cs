/*
 * Carries an arbitrary byte payload with a type name as a text command line. ToBytes
 * base64-encodes Data with '-' and '_' in place of '+' and '/', adds TYPE and DATA after the
 * common VER and UUID pairs, and ends the line with CRLF. FromParameters undoes the swap and
 * decodes the payload. The swap keeps '/' out of the value, since '/' separates the pairs.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Linq;

namespace Quasalia.Komado.KomadoCore.Communication
{
    /// <summary>
    /// _T("PACKET")を表現するクラス
    /// </summary>
    public class PacketCommand : BaseCommand
    {
        /// <summary>
        /// Command=packetの定数文字列
        /// </summary>
        public const string CMD = "PACKET";

        /// <summary>
        /// Type=TYPEの定数文字列
        /// </summary>
        public const string TYPE = "TYPE";

        /// <summary>
        /// Data=DATAの定数文字列
        /// </summary>
        public const string DATA = "DATA";

        /// <summary>
        /// pakcetコマンドのデフォルトコンストラクタです。
        /// </summary>
        public PacketCommand()
            : base(CommandKind.Packet)
        {
        }

        /// <summary>
        /// pakcetコマンドのコンストラクタです。
        /// </summary>
        /// <param name="version">クライアント側が保持するバージョン番号</param>
        /// <param name="uuid">ホスト識別用UUID</param>
        public PacketCommand(int version, Guid uuid)
            : base(CommandKind.Packet, version, uuid)
        {
        }

        /// <summary>
        /// この要求をバイト配列に変換します。
        /// </summary>
        public override byte[] ToBytes()
        {
            // Data must be set, since Convert.ToBase64String rejects null. Bytes FB FF encode to
            // "+/8=", which becomes "-_8=".
            string data = Convert.ToBase64String(Data);
            data = data.Replace('+', '-').Replace('/', '_');

            StringBuilder sb = new StringBuilder();
            MakeBaseCommandString(CMD, sb);
            // A null Type drops the TYPE pair, and FromParameters on the receiving side then
            // throws because the key is missing.
            AppendObject(sb, TYPE, Type);
            AppendObject(sb, DATA, data);

            sb.Append("\r\n");

            // Encoding.ASCII turns any non-ASCII character in Type into '?'; the base64 text is
            // pure ASCII.
            return Encoding.ASCII.GetBytes(sb.ToString());
        }

        /// <summary>
        /// パケット型名
        /// </summary>
        public string Type
        {
            get;
            set;
        }

        /// <summary>
        /// 実データ
        /// </summary>
        public byte[] Data
        {
            get;
            set;
        }

        /// <summary>
        /// HTTP-Query文字列からコマンドを取得します。
        /// </summary>
        /// <param name="prms">HTTP-Query文字列</param>
        public static PacketCommand FromParameters(IDictionary<string, string> prms)
        {
            PacketCommand cmd = new PacketCommand();
            FromParameters(cmd, prms);

            if (prms.Keys.Contains(TYPE))
            {
                cmd.Type = prms[TYPE];
            }
            else
            {
                throw new FormatException("TYPE情報の取得に失敗");
            }

            if (prms.Keys.Contains(DATA))
            {
                // '-' -> '+', '_' -> '/' と置換してからデコードする
                string base64data = prms[DATA];
                base64data = base64data.Replace('-', '+').Replace('_', '/');

                // Invalid base64 after the swap throws FormatException from
                // Convert.FromBase64String.
                cmd.Data = Convert.FromBase64String(base64data);
            }
            else
            {
                throw new FormatException("DATA情報の取得に失敗");
            }

            return cmd;
        }
    }
}
