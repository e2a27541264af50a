/*
 * Builds and parses the text form of commands: a command name followed by /NAME=value pairs, with
 * VER and UUID always written first. For output, the subclasses shown call MakeBaseCommandString,
 * add their own pairs with the Append helpers, end the line with CRLF and encode it. For input, a
 * subclass's FromParameters creates an empty instance and passes it to the static FromParameters
 * here, which fills Version and Uuid from the parsed key/value dictionary. The subclass then reads
 * its own keys. Version is held as major*100+minor so that it survives the trip through the dotted
 * text form.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text;

namespace Quasalia.Komado.KomadoCore.Communication
{
    /// <summary>
    /// すべての具象コマンドクラスの継承元となる、_T("KOMADO")を表現するクラスです。
    /// </summary>
    public class BaseCommand : IKomadoCommand
    {
        /// <summary>
        /// ver=のための定義
        /// </summary>
        public const string VER = "VER";

        /// <summary>
        /// uuid=のための定義
        /// </summary>
        public const string UUID = "UUID";

        /// <summary>
        /// 引数付きのコンストラクタです。
        /// </summary>
        /// <param name="kind">コマンドの区分</param>
        protected BaseCommand(CommandKind kind)
        {
            // Leaves Version at 0 and Uuid at Guid.Empty; the subclasses' parameterless
            // constructors use this so that FromParameters can fill both from the received pairs
            // afterwards.
            Kind = kind;
        }

        /// <summary>
        /// 全ての引数を設定するコンストラクタです。
        /// </summary>
        /// <param name="kind">コマンドの区分</param>
        /// <param name="version">プロトコルバージョン</param>
        /// <param name="uuid">ホスト識別用UUID</param>
        protected BaseCommand(CommandKind kind, int version, Guid uuid)
        {
            Kind = kind;
            Version = version;
            Uuid = uuid;
        }

        /// <summary>
        /// コマンドの種類を取得します。
        /// </summary>
        public CommandKind Kind
        {
            get;
            private set;
        }

        /// <summary>
        /// プロトコルバージョンを取得設定します。
        /// </summary>
        public int Version
        {
            get;
            private set;
        }

        /// <summary>
        /// クライアント識別用UUIDを取得設定します。
        /// </summary>
        public Guid Uuid
        {
            get;
            private set;
        }

        /// <summary>
        /// この要求をバイト配列に変換します。
        /// </summary>
        /// <returns>この要求を表現したバイト配列</returns>
        public virtual byte[] ToBytes()
        {
            // The base returns null; DisconnectCommand and PacketCommand override it to build
            // their CRLF-terminated ASCII line.
            return null;
        }

        /// <summary>
        /// コマンドラインの組み立てを補佐します。
        /// </summary>
        /// <param name="cmd">Command=cmdの定数文字列</param>
        /// <param name="sb">文字列ビルダー</param>
        /// <returns>文字列ビルダー</returns>
        protected StringBuilder MakeBaseCommandString(string cmd, StringBuilder sb)
        {
            // The command name comes first with no separator, and each later pair starts with '/',
            // so a DisconnectCommand line reads DISCONNECT/VER=2.5/UUID=<guid>/CAUSE=1 followed by
            // CRLF.
            sb.Append(cmd);
            // Version 205 becomes "2" + "." + "5" = "2.5". The minor part is not zero-padded, so
            // 250 gives "2.50", and FromParameters parses either back to the same integer.
            AppendObject(sb, BaseCommand.VER, (Version / 100).ToString() + "." + (Version % 100).ToString());
            AppendObject(sb, BaseCommand.UUID, Uuid.ToString());

            return sb;
        }

        /// <summary>
        /// HTTP-Query文字列に変換します。
        /// </summary>
        /// <param name="cmd">コマンド</param>
        /// <param name="prms">HTTP-Query文字列</param>
        /// <returns>コマンド</returns>
        public static BaseCommand FromParameters(BaseCommand cmd, IDictionary<string, string> prms)
        {
            // Both keys are required: a missing VER or UUID, a VER without a dot, a non-numeric
            // part or an unparsable UUID all end in FormatException, since int.Parse and the Guid
            // constructor throw it too.
            if (prms.Keys.Contains(VER))
            {
                string[] list = prms[VER].Split('.');
                if (list.Length < 2)
                {
                    throw new FormatException("バージョン情報の取得に失敗");
                }

                // Only the first two dot-separated parts count: "2.5" gives 2*100+5 = 205 and
                // "1.2.3" gives 102.
                cmd.Version = int.Parse(list[0]) * 100 + int.Parse(list[1]);
            }
            else
            {
                throw new FormatException("バージョン情報の取得に失敗");
            }

            if (prms.Keys.Contains(UUID))
            {
                cmd.Uuid = new Guid(prms[UUID]);
            }
            else
            {
                throw new FormatException("UUID情報の取得に失敗");
            }

            return cmd;
        }

        /// <summary>
        /// 文字列ビルダーに区切り文字を付加しながら
        /// &lt;env&gt;/&lt;name&gt;=&lt;r&gt;の形式で
        /// 名前付きのRectangle構造体を出力します。
        /// </summary>
        /// <param name="sb">文字列ビルダー</param>
        /// <param name="name">Rectangle構造体に与える名前</param>
        /// <param name="r">RECt構造体</param>
        /// <returns>文字列ビルダー</returns>
        protected static StringBuilder AppendValue(StringBuilder sb, string name, Rectangle r)
        {
            // Rectangle.IsEmpty is true only when location and size are all zero, so a zero
            // rectangle drops the whole pair; the value text comes from a StringBuilder
            // AppendValue extension.
            if (!r.IsEmpty)
            {
                sb.Append('/')
                  .Append(name)
                  .Append('=')
                  .AppendValue(r);
            }

            return sb;
        }

        /// <summary>
        /// 文字列ビルダーに区切り文字を付加しながら
        /// &lt;env&gt;/&lt;name&gt;=&lt;r&gt;の形式で
        /// 名前付きの可変長バイト配列を出力します。
        /// </summary>
        /// <param name="sb">文字列ビルダー</param>
        /// <param name="name">バイト配列に与える名前</param>
        /// <param name="bytes">バイト配列</param>
        /// <returns>文字列ビルダー</returns>
        protected static StringBuilder AppendValue(StringBuilder sb, string name, byte[] bytes)
        {
            // A null array writes nothing, not even the name, so a reader sees the key as absent.
            if (bytes != null)
            {
                sb.Append('/')
                  .Append(name)
                  .Append('=')
                  .AppendValue(bytes);
            }

            return sb;
        }

        /// <summary>
        /// 文字列ビルダーに区切り文字を付加しながら
        /// &lt;env&gt;/&lt;name&gt;=&lt;v&gt;の形式で
        /// 名前付きの構造体を出力します。
        /// vがintやuintなど基本型の場合に用います。
        /// </summary>
        /// <typeparam name="T">構造体</typeparam>
        /// <param name="sb">文字列ビルダー</param>
        /// <param name="name">構造体に与える名前</param>
        /// <param name="v">構造体</param>
        /// <returns>文字列ビルダー</returns>
        protected static StringBuilder AppendStruct<T>(StringBuilder sb, string name, T v)
            where T : struct
        {
            // Value types are always written, even when zero, as the value's ToString text.
            sb.Append('/')
              .Append(name)
              .Append('=')
              .Append(v);

            return sb;
        }

        /// <summary>
        /// 文字列ビルダーに区切り文字を付加しながら
        /// &lt;env&gt;/&lt;name&gt;=&lt;v&gt;の形式で
        /// 名前付きの構造体を出力します。
        /// string型のように参照しか持っていないときに使います。
        /// </summary>
        protected static StringBuilder AppendObject<T>(StringBuilder sb, string name, T v)
            where T : class
        {
            // A null reference omits the whole pair, which is how optional string fields stay off
            // the line.
            if (v != null)
            {
                sb.Append('/')
                  .Append(name)
                  .Append('=')
                  .Append(v);
            }
            return sb;
        }
    }
}
