/*
 * Represents the GET command, which travels as a line of text. ToBytes builds the base command
 * fields through BaseCommand, appends each GET parameter in a fixed order, ends with CRLF and
 * encodes the result as ASCII. FromParameters goes the other way: it takes an already split set of
 * key/value pairs, lets BaseCommand fill the common fields, then fills each GET property with
 * either the parsed value or a default when the key is absent. CODEC is the only GET parameter
 * that must be present. Most malformed values throw, while a few fall back to defaults.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Drawing;
using System.Web;

namespace Quasalia.Komado.KomadoCore.Communication
{
    /// <summary>
    /// GETコマンド
    /// </summary>
    public class GetCommand : BaseCommand
    {
        /// <summary>
        /// コマンド文字列
        /// </summary>
        public const string CMD = "GET";
        /// <summary>
        /// コーデックのパラメータ名
        /// </summary>
        public const string CODEC = "CODEC";
        /// <summary>
        /// 矩形のパラメータ名
        /// </summary>
        public const string RECT = "RECT";
        /// <summary>
        /// カーソルのパラメータ名
        /// </summary>
        public const string CURSOR = "CURSOR";
        /// <summary>
        /// ビューのパラメータ名
        /// </summary>
        public const string VIEW = "VIEW";
        /// <summary>
        /// キー情報のパラメータ名
        /// </summary>
        public const string KEY = "KEY";
        /// <summary>
        /// リクエスト番号のパラメータ名
        /// </summary>
        public const string REQ_ID = "REQUEST_ID";
        /// <summary>
        /// 全体画面のパラメータ名
        /// </summary>
        public const string WHOLE = "WHOLE";
        /// <summary>
        /// 画像情報のパラメータ名
        /// </summary>
        public const string IMAGE = "IMAGE";
        /// <summary>
        /// セッション名のパラメータ名
        /// </summary>
        public const string REQ_NAME = "REQUEST_NAME";
        /// <summary>
        /// 相手方の名前パラメータ名
        /// </summary>
        public const string DEVICE_NAME = "DEVICE_NAME";
        /// <summary>
        /// 相手方のプラットフォームのパラメータ名
        /// </summary>
        public const string PLATFORM_NAME = "PLATFORM_NAME";
        /// <summary>
        /// 相手方のプラットフォームの種別のパラメータ名
        /// </summary>
        public const string PLATFORM_VER = "PLATFORM_VER";
        /// <summary>
        /// Komadoの種別のパラメータ名
        /// </summary>
        public const string KOMADO_TYPE = "KOMADO_TYPE";
        /// <summary>
        /// Komadoのバージョンのパラメータ名
        /// </summary>
        public const string KOMADO_VER = "KOMADO_VER";
        /// <summary>
        /// タッチ情報受信フラグ
        /// </summary>
        public const string TOUCH_INFO = "TOUCH_INFO";
        /// <summary>
        /// バースト再送フラグ
        /// </summary>
        public const string BURST = "BURST";
        /// <summary>
        /// プロダクトコードのパラメータ名
        /// </summary>
        public const string PRODUCT_CODE = "PRODUCT_CODE";
        /// <summary>
        /// 画像データ分割のパラメータ名
        /// </summary>
        public const string SPLIT_IMG = "SPLIT_IMG";
        /// <summary>
        /// カーソルTCP通信フラグ
        /// </summary>
        public const string CURSOR_TCP = "CURSOR_TCP";

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public GetCommand()
            : base(CommandKind.Get)
        {
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="version">バージョン</param>
        /// <param name="uuid">相手先UUID文字列</param>
        public GetCommand(int version, Guid uuid)
            : base(CommandKind.Get, version, uuid)
        {
        }

        /// <summary>
        /// GETコマンドをバイト列に変換する。
        /// </summary>
        /// <returns>GETコマンドを変換したバイト列</returns>
        public override byte[] ToBytes()
        {
            StringBuilder str = new StringBuilder();
            // The base fields come first and the GET parameters are appended after them.
            // FromParameters looks each key up by name, so the order here does not need to match
            // it.
            MakeBaseCommandString(CMD, str);
            AppendStruct(str, CODEC, this.Codec);
            AppendValue(str, RECT, this.Rect);
            AppendStruct(str, CURSOR, this.CursorFlag);
            AppendValue(str, VIEW, this.ViewRect);
            AppendValue(str, KEY, this.KeyCode);
            AppendStruct(str, REQ_ID, this.RequestID);
            AppendStruct(str, WHOLE, this.WholeFlag);
            AppendStruct(str, IMAGE, this.ImageFlag);
            AppendStruct(str, REQ_NAME, this.RequsetNameFlag);
            AppendObject(str, DEVICE_NAME, this.DeviceName);
            AppendStruct(str, PLATFORM_NAME, this.PlatformName);
            AppendObject(str, PLATFORM_VER, this.PlatformVersion);
            AppendStruct(str, KOMADO_TYPE, this.DeviceKomadoType);
            AppendObject(str, KOMADO_VER, this.KomadoVersion);
            AppendStruct(str, BURST, this.Burst);
            AppendStruct(str, TOUCH_INFO, this.TouchInfo);
            AppendValue(str, PRODUCT_CODE, this.ProductCode);
            AppendStruct(str, SPLIT_IMG, this.SplitImageFlag);
            AppendStruct(str, CURSOR_TCP, this.CursorTcpFlag);
            // The command text ends with CRLF after the last parameter.
            str.Append("\r\n");
            // Encoding.ASCII turns any character outside ASCII into '?'.
            return Encoding.ASCII.GetBytes(str.ToString());
        }

        /// <summary>
        /// コーデック情報
        /// </summary>
        public CodecKind Codec { get; set; }

        /// <summary>
        /// 画面上の矩形情報
        /// </summary>
        public Rectangle Rect { get; set; }

        /// <summary>
        /// カーソル送信フラグ
        /// </summary>
        public bool CursorFlag { get; set; }

        /// <summary>
        /// 要求先画面のサイズ
        /// </summary>
        /// <remarks>
        /// 空の矩形の場合これにより要求を受けるのではなく、要求とともに画面サイズの要求のみ行われる。
        /// </remarks>
        public Rectangle ViewRect { get; set; }

        /// <summary>
        /// 仮想キーコード
        /// </summary>
        public byte[] KeyCode { get; set; }

        /// <summary>
        /// リクエスト番号
        /// </summary>
        public UInt32 RequestID { get; set; }

        /// <summary>
        /// 相手先が受信する全体画面のみにするかどうかのフラグ
        /// </summary>
        public bool WholeFlag { get; set; }

        /// <summary>
        /// 画像情報を受信するかどうかのフラグ
        /// </summary>
        public bool ImageFlag { get; set; }

        /// <summary>
        /// セッション名を受信するかどうかのフラグ
        /// </summary>
        public bool RequsetNameFlag { get; set; }

        /// <summary> 
        /// 相手方の名前
        /// </summary>
        public string DeviceName { get; set; }

        /// <summary>
        /// 相手方のプラットフォーム
        /// </summary>
        public Platform PlatformName { get; set; }

        /// <summary>
        /// 相手方のプラットフォームのバージョン
        /// </summary>
        public string PlatformVersion { get; set; }

        /// <summary>
        /// 相手方のKomado種別
        /// </summary>
        public KomadoType DeviceKomadoType { get; set; }
 
        /// <summary>
        /// 相手方のKomadoバージョン
        /// </summary>
        public string KomadoVersion { get; set; }

        /// <summary>
        /// バースト再送ON/OFFフラグ
        /// </summary>
        public bool Burst { get; set; }

        /// <summary>
        /// タッチ情報通知ON/OFFフラグ
        /// </summary>
        public bool TouchInfo { get; set; }

        /// <summary>
        /// プロダクトコード
        /// </summary>
        public byte[] ProductCode { get; set; }

        /// <summary>
        /// 画像データ分割フラグ
        /// </summary>
        public bool SplitImageFlag { get; set; }

        /// <summary>
        /// カーソルTCP通信フラグ
        /// </summary>
        public bool CursorTcpFlag { get; set; }

        /// <summary>
        /// 指定したキーバリューペアのセットからGET命令を作る。
        /// </summary>
        /// <param name="prms">キーバリューペアのセット</param>
        /// <returns>変換したオブジェクト</returns>
        public static GetCommand FromParameters(IDictionary<string, string> prms)
        {
            GetCommand cmd = new GetCommand();
            // This base call runs before any GET field is parsed. The DEVICE_NAME branch below
            // reads cmd.Version, a base-class property.
            BaseCommand.FromParameters(cmd, prms);

            // CODEC is mandatory, and a missing key throws FormatException. The value is matched
            // case-sensitively against CodecKind names or numbers, so an unknown name throws from
            // Enum.Parse.
            if (prms.Keys.Contains(CODEC))
            {
                cmd.Codec = (CodecKind)Enum.Parse(typeof(CodecKind), prms[CODEC], false);
            }
            else
            {
                throw new FormatException("CODEC情報の取得に失敗");
            }

            if (prms.Keys.Contains(RECT))
            {
                // RECT holds four comma-separated edges. Extra parts are ignored, fewer than four
                // throw, and a non-integer part throws from int.Parse. Example: "10,20,110,220"
                // gives X 10, Y 20, width 100, height 200.
                string[] t = prms[RECT].Split(',');
                if (t.Length < 4)
                {
                    throw new FormatException("矩形範囲の取得に失敗");
                }
                cmd.Rect = Rectangle.FromLTRB(
                    int.Parse(t[0]), int.Parse(t[1]), int.Parse(t[2]), int.Parse(t[3])
                    );
            }
            else
            {
                // Without RECT the rectangle is Empty, with all four values zero.
                cmd.Rect = Rectangle.Empty;
            }

            // Cursor sending defaults to on when the key is absent. bool.Parse accepts only true
            // or false, in any letter case, and throws on anything else.
            cmd.CursorFlag = true;
            if (prms.Keys.Contains(CURSOR))
            {
                cmd.CursorFlag = bool.Parse(prms[CURSOR]);
            }

            // ViewRect uses the same four-edge format as RECT and stays Empty when the key is
            // absent.
            cmd.ViewRect = Rectangle.Empty;
            if (prms.Keys.Contains(VIEW))
            {
                string[] t = prms[VIEW].Split(',');

                if (t.Length < 4)
                {
                    throw new FormatException("サイズの取得に失敗");
                }
                
                cmd.ViewRect = Rectangle.FromLTRB(
                    int.Parse(t[0]), int.Parse(t[1]), int.Parse(t[2]), int.Parse(t[3])
                    );
            }

            // KeyCode defaults to an empty array rather than null, so the property is never null
            // after parsing.
            cmd.KeyCode = new byte[0];
            if (prms.Keys.Contains(KEY))
            {
                cmd.KeyCode = BytesFromString(prms[KEY]);
            }

            cmd.RequestID = 0;
            if (prms.Keys.Contains(REQ_ID))
            {
                // Unlike the other fields, a bad REQUEST_ID does not fail the command. Any parse
                // error, including a negative number or a value above UInt32.MaxValue, leaves the
                // ID at 0.
                try
                {
                    cmd.RequestID = UInt32.Parse(prms[REQ_ID]);
                }
                catch (Exception)
                {
                    cmd.RequestID = 0;
                }
            }

            cmd.WholeFlag = false;
            if (prms.Keys.Contains(WHOLE))
            {
                cmd.WholeFlag = bool.Parse(prms[WHOLE]);
            }

            // ImageFlag, like CursorFlag, defaults to true; WHOLE and REQUEST_NAME default to
            // false.
            cmd.ImageFlag = true;
            if (prms.Keys.Contains(IMAGE))
            {
                cmd.ImageFlag = bool.Parse(prms[IMAGE]);
            }

            cmd.RequsetNameFlag = false;
            if (prms.Keys.Contains(REQ_NAME))
            {
                cmd.RequsetNameFlag = bool.Parse(prms[REQ_NAME]);
            }

            // Platform must be parsed before DEVICE_NAME, because the device name decoding below
            // depends on it. Matching ignores case, and an unrecognised name becomes
            // Platform.Other, so Undefined remains only when the key is absent.
            cmd.PlatformName = Platform.Undefined;
            if (prms.Keys.Contains(PLATFORM_NAME))
            {
                try
                {
                    cmd.PlatformName = (Platform)Enum.Parse(typeof(Platform), prms[PLATFORM_NAME], true);
                }
                catch (ArgumentException)
                {
                    cmd.PlatformName = Platform.Other;
                }
            }

            // DeviceName is never left null after parsing; an absent key gives an empty string.
            cmd.DeviceName = string.Empty;
            if (prms.Keys.Contains(DEVICE_NAME))
            {
                // From version 301, or for an iOS peer at any version, the name is URL-decoded as
                // UTF-8, so "My%20Pad" becomes "My Pad" and a '+' becomes a space. Older versions
                // from other platforms keep the raw text.
                if (cmd.Version >= 301 || cmd.PlatformName == Platform.iOS)
                {
                    cmd.DeviceName = HttpUtility.UrlDecode(prms[DEVICE_NAME], Encoding.UTF8);
                }
                else
                {
                    cmd.DeviceName = prms[DEVICE_NAME];
                }
            }

            // The platform and Komado version strings are kept as raw text, with no decoding or
            // validation.
            cmd.PlatformVersion = "";
            if (prms.Keys.Contains(PLATFORM_VER))
            {
                cmd.PlatformVersion = prms[PLATFORM_VER];
            }

            // An absent KOMADO_TYPE means a Komado1 peer, and an unrecognised type, matched
            // ignoring case, becomes Other.
            cmd.DeviceKomadoType = KomadoType.Komado1;
            if (prms.Keys.Contains(KOMADO_TYPE))
            {
                try
                {
                    cmd.DeviceKomadoType = (KomadoType)Enum.Parse(typeof(KomadoType), prms[KOMADO_TYPE], true);
                }
                catch (ArgumentException)
                {
                    cmd.DeviceKomadoType = KomadoType.Other;
                }
            }

            cmd.KomadoVersion = "";
            if (prms.Keys.Contains(KOMADO_VER))
            {
                cmd.KomadoVersion = prms[KOMADO_VER];
            }

            // BURST, TOUCH_INFO, SPLIT_IMG and CURSOR_TCP all default to false and throw on any
            // value bool.Parse rejects.
            cmd.Burst = false;
            if (prms.Keys.Contains(BURST))
            {
                cmd.Burst = bool.Parse(prms[BURST]);
            }

            cmd.TouchInfo = false;
            if (prms.Keys.Contains(TOUCH_INFO))
            {
                cmd.TouchInfo = bool.Parse(prms[TOUCH_INFO]);
            }

            cmd.ProductCode = new byte[0];
            if (prms.Keys.Contains(PRODUCT_CODE))
            {
                // Uses the same hex format as KEY, and also defaults to an empty array.
                cmd.ProductCode = BytesFromString(prms[PRODUCT_CODE]);
            }

            cmd.SplitImageFlag = false;
            if (prms.Keys.Contains(SPLIT_IMG))
            {
                cmd.SplitImageFlag = bool.Parse(prms[SPLIT_IMG]);
            }

            cmd.CursorTcpFlag = false;
            if (prms.Keys.Contains(CURSOR_TCP))
            {
                cmd.CursorTcpFlag = bool.Parse(prms[CURSOR_TCP]);
            }

            return cmd;
        }

        /// <summary>
        /// 文字列からバイト列を取得する。
        /// </summary>
        /// <param name="s">文字列</param>
        /// <returns>変換後のバイト列</returns>
        static private byte[] BytesFromString(string s)
        {
            // Two hex digits make one byte, so "0A1B" gives { 0x0A, 0x1B }. An odd length drops
            // the last character, and a pair that is not hex throws FormatException.
            int len = s.Length / 2;
            byte[] result = new byte[len];
            for (int k = 0; k < len; k++)
            {
                string strByte = s.Substring(k * 2, 2);
                result[k] = Convert.ToByte(strByte, 16);
            }
            return result;
        }

        /// <summary>
        /// パラメータ文字列の一覧
        /// </summary>
        static readonly string[] ParameterNames = { VER, UUID, CODEC, RECT, CURSOR, REQ_ID };
    }
}
