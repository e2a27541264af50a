/*
 * Holds a GET request as a table of named values and converts it to and from a single text line.
 * The line has the form
 * GET/VER=major.minor/UUID=.../CODEC=.../RECT=l,t,r,b/CURSOR=.../REQUEST_ID=n and ends with CR-LF.
 * The typed properties cast their values out of that table, so reading a property whose key was
 * never set throws. ToBytes builds the line from the properties. FromParameters builds a command
 * from the key/value pairs that CommandMaker.ParseCommandLine extracts; it requires VER, UUID and
 * CODEC and fills defaults for the rest.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Drawing;
using Quasalia.Komado.KomadoCore.Properties;

namespace Quasalia.Komado.KomadoCore {
    /// <summary>
    /// GET コマンドクラス。
    /// </summary>
	public class GetCommand : IKomadoCommand
	{
        /// <summary>
        /// コマンド名称定数。
        /// </summary>
        public const string CMD = "GET";
        /// <summary>
        /// プロトコルバージョン名称定数。
        /// </summary>
        public const string VER = "VER";
        /// <summary>
        /// UUID名称定数。
        /// </summary>
        public const string UUID = "UUID";
        /// <summary>
        /// リクエストするCODEC名称定数。
        /// </summary>
        public const string CODEC = "CODEC";
        /// <summary>
        /// 変更矩形情報名称定数。
        /// </summary>
        public const string RECT = "RECT";
        /// <summary>
        /// カーソル情報要求名称定数。
        /// </summary>
        public const string CURSOR = "CURSOR";
        /// <summary>
        /// リクエスト識別ID名称定数
        /// </summary>
        public const string REQ_ID = "REQUEST_ID";

        /// <summary>
        /// パラメータ名称の一覧。
        /// </summary>
        private static readonly string[] ParameterNames = new string[]
            {
                VER, UUID, CODEC, RECT, CURSOR, REQ_ID
            };


        /// <summary>
        /// パラメータのデータベース。
        /// </summary>
        private Dictionary<string, object> parameters = new Dictionary<string, object>();

        /// <summary>
        /// プロトコルバージョン。
        /// </summary>
        public int Version
        {
            // The cast unboxes the stored value, so the table must hold an int under this key;
            // both constructors and FromParameters store one.
            get { return (int)parameters[VER]; }
            set { parameters[VER] = value; }
        }

        /// <summary>
        /// 要求UUID。
        /// </summary>
        public Guid Uuid
        {
            // Throws KeyNotFoundException on a command built with the parameterless constructor
            // until Uuid is assigned; the same holds for every property except Version.
            get { return (Guid)parameters[UUID]; }
            set { parameters[UUID] = value; }
        }

        /// <summary>
        /// CODEC種。
        /// </summary>
        public CodecKind Codec
        {
            get { return (CodecKind)parameters[CODEC]; }
            set { parameters[CODEC] = value; }
        }

        /// <summary>
        /// 変更矩形範囲。
        /// </summary>
        public Rectangle Rect
        {
            get { return (Rectangle)parameters[RECT]; }
            set { parameters[RECT] = value; }
        }

        /// <summary>
        /// カーソル情報を取得するフラグ
        /// </summary>
        public bool CursorFlag
        {
            get { return (bool)parameters[CURSOR]; }
            set { parameters[CURSOR] = value; }
        }

        /// <summary>
        /// リクエスト識別ID
        /// </summary>
        public uint RequestID
        {
            get { return (uint)parameters[REQ_ID]; }
            set { parameters[REQ_ID] = value; }
        }

        /// <summary>
        /// 初期化時はプロトコルバージョンのみ。
        /// </summary>
        public GetCommand()
        {
            // Combines major and minor from the resources as major * 100 + minor, the form ToBytes
            // splits apart and PacketHelper.Version also produces; a non-numeric resource makes
            // int.Parse throw.
            parameters[VER] = int.Parse(Resources.KMD_MAJOR_VER) * 100 + int.Parse(Resources.KMD_MINOTR_VER);
        }

        /// <summary>
        /// プロパティを指定して生成する。
        /// </summary>
        /// <param name="version">プロトコルバージョン</param>
        /// <param name="uuid">UUID</param>
        /// <param name="codec">CODEC</param>
        /// <param name="rect">矩形</param>
        /// <param name="cursorFlag">カーソルを取得するか。</param>
        /// <param name="reqID">リクエスト識別ID</param>
        public GetCommand(int version, Guid uuid, CodecKind codec,
            Rectangle rect, Boolean cursorFlag, uint reqID)
        {
            // Add would throw on a duplicate key, which cannot happen here because the table
            // starts empty and each key is added once.
            this.parameters.Add(VER, version);
            this.parameters.Add(UUID, uuid);
            this.parameters.Add(CODEC, codec);
            this.parameters.Add(RECT, rect);
            this.parameters.Add(CURSOR, cursorFlag);
            this.parameters.Add(REQ_ID, reqID);
        }

        #region IKomadoCommand メンバ

        /// <summary>
        /// コマンド種別取得。
        /// </summary>
        public CommandKind Kind
        {
            get { return CommandKind.Get; }
        }

        /// <summary>
        /// デフォルトテキストエンコード形式でのテキストを取得する。
        /// </summary>
        /// <returns>コマンドのテキスト。</returns>
        public byte[] ToBytes()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(CMD);
            // Written as major.minor, so 301 becomes "3.1" and FromParameters reads it back as 301.
            sb.Append('/').Append(VER).Append('=').Append(Version / 100).Append('.').Append(Version % 100);
            sb.Append('/').Append(UUID).Append('=').Append(Uuid.ToString());
            sb.Append('/').Append(CODEC).Append('=').Append(Codec.ToString());
            // An empty rectangle is left out of the line entirely, and FromParameters turns a
            // missing RECT back into Rectangle.Empty.
            if (! Rect.IsEmpty )
            {
                sb.Append('/').Append(RECT).Append('=');
                sb.Append(Rect.Left).Append(',');
                sb.Append(Rect.Top).Append(',');
                sb.Append(Rect.Right).Append(',');
                sb.Append(Rect.Bottom);
            }
            // A bool appends as True or False, both of which bool.Parse in FromParameters accepts.
            sb.Append('/').Append(CURSOR).Append('=').Append(CursorFlag);
            sb.Append('/').Append(REQ_ID).Append('=').Append(RequestID);

            // The CR-LF terminator is needed by CommandMaker.FromString, which rejects any line
            // that does not end with it.
            sb.Append("\r\n");
            return Encoding.ASCII.GetBytes (sb.ToString ());
        }
        #endregion

        /// <summary>
        /// パラメータの内容からGET要求の内容を組み立てる。
        /// </summary>
        /// <param name="prms">GETパラメータ。</param>
        /// <returns>GET要求。失敗した場合は例外。</returns>
        public static GetCommand FromParameters(IDictionary<string, string> prms)
        {
            GetCommand newCmd = new GetCommand();
            if (prms.Keys.Contains(VER))
            {
                // Version text 3.1 becomes 3 * 100 + 1 = 301, and 3.10 becomes 310; a value
                // without a dot throws, and any parts after the second are ignored.
                string[] parts = prms[VER].Split('.');
                if (parts.Length < 2)
                    throw new FormatException("バージョン情報の取得に失敗");
                newCmd.Version = int.Parse(parts[0]) * 100 + int.Parse(parts[1]);
            }
            else
            {
                throw new FormatException("バージョン情報の取得に失敗");
            }
            if (prms.Keys.Contains(UUID))
            {
                newCmd.Uuid = new Guid(prms[UUID]);
            }
            else
            {
                throw new FormatException("UUID情報の取得に失敗");
            }
            if (prms.Keys.Contains(CODEC))
            {
                // Parsing is case-sensitive, so the name must match a CodecKind member exactly as
                // Codec.ToString writes it; a numeric string is also accepted.
                newCmd.Codec = (CodecKind)Enum.Parse(typeof(CodecKind), prms[CODEC], false);
            }
            else
            {
                throw new FormatException("CODEC情報の取得に失敗");
            }
            if (prms.Keys.Contains(RECT))
            {
                // Values are left, top, right and bottom, in the order ToBytes writes them; any
                // values after the fourth are ignored.
                string[] parts = prms[RECT].Split(new char[] { ',' });
                if (parts.Length < 4)
                    throw new FormatException("矩形範囲の取得に失敗");
                newCmd.Rect = Rectangle.FromLTRB(int.Parse(parts[0]),
                    int.Parse(parts[1]), int.Parse(parts[2]), int.Parse(parts[3]));
            }
            else
            {
                newCmd.Rect = Rectangle.Empty;
            }
            // A missing CURSOR means cursor information is requested.
            newCmd.CursorFlag = true;
            if (prms.Keys.Contains(CURSOR))
            {
                newCmd.CursorFlag = bool.Parse(prms[CURSOR]);
            }

            newCmd.RequestID = 0;
            if (prms.Keys.Contains(REQ_ID))
            {
                // A request ID that is not a valid uint, such as a negative or overflowing number,
                // falls back to 0 instead of failing the whole command.
                try
                {
                    newCmd.RequestID = uint.Parse(prms[REQ_ID]);
                }
                catch (Exception )
                {
                    newCmd.RequestID = 0;
                }
            }
            return newCmd;
        }
	}
}
