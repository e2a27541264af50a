/*
 * Supplies the byte-level helpers that the packet classes use. Numbers and GUIDs are written and
 * read in big-endian order whatever the byte order of the machine, and fixed strings are turned
 * into ASCII bytes. Each write method has a matching read method that undoes it, which keeps the
 * WriteStream and FromStream methods of the packet classes symmetric.
 */
using System;
using System.Linq;
using System.Text;
using System.IO;
using Quasalia.Komado.KomadoCore.Properties;

namespace Quasalia.Komado.KomadoCore
{
    /// <summary>
    /// パケットで使用する関数のライブラリ
    /// </summary>
    static class PacketHelper
    {
        /// <summary>
        /// プロトコルバージョン
        /// </summary>
        public static uint Version
        {
            // Combines the two resource numbers as major * 100 + minor, so major 2 and minor 5
            // give 205.
            get { return uint.Parse(Resources.KMD_MAJOR_VER) * 100 + uint.Parse(Resources.KMD_MINOTR_VER); }
        }

        /// <summary>
        /// 4バイト書き込む
        /// </summary>
        /// <param name="s">書き込みストリーム</param>
        /// <param name="v">書き込む4バイトのデータ</param>
        public static void WriteUInt32(Stream s, uint v)
        {
            byte[] p = BitConverter.GetBytes(v);
            // BitConverter uses the machine's byte order; reversing on little-endian machines puts
            // the most significant byte first, so 0x01020304 goes out as 01 02 03 04.
            if (BitConverter.IsLittleEndian)
            {
                Array.Reverse(p);
            }
            s.Write(p, 0, p.Length);
        }

        /// <summary>
        /// 8バイト書き込む
        /// </summary>
        /// <param name="s">書き込みストリーム</param>
        /// <param name="v">書き込む8バイトのデータ</param>
        public static void WriteInt64(Stream s, long v)
        {
            byte[] p = BitConverter.GetBytes(v);
            if (BitConverter.IsLittleEndian)
            {
                Array.Reverse(p);
            }
            s.Write(p, 0, p.Length);
        }


        /// <summary>
        /// ギッド書き込む
        /// </summary>
        /// <param name="s">書き込みストリーム</param>
        /// <param name="guid">書き込むのデータ</param>
        public static void WriteGuid(Stream s, Guid guid)
        {
            byte[] p = guid.ToByteArray();
            // ToByteArray stores the first 4-byte, 2-byte and 2-byte fields little-endian and the
            // last 8 bytes as they are, so only those three fields are reversed, giving the bytes
            // in the order of the GUID's text form.
            if (BitConverter.IsLittleEndian)
            {
                Array.Reverse(p, 0, 4);
                Array.Reverse(p, 4, 2);
                Array.Reverse(p, 6, 2);
            }
            s.Write(p, 0, p.Length);
        }


        /// <summary>
        /// ストリームから4バイト読み込む
        /// </summary>
        /// <param name="s">読み込みストリーム</param>
        /// <returns>読み込んだ4バイトのデータ</returns>
        public static UInt32 UInt32FromStream(Stream s)
        {
            byte[] b = new byte[4];
            // Read may return fewer bytes than asked for on network streams, so it reads until full.
            Communication.PacketHelper.ReadFully(s, b);
            // Undoes the reversal in WriteUInt32, so the bytes 01 02 03 04 read back as
            // 0x01020304.
            if (BitConverter.IsLittleEndian)
            {
                Array.Reverse(b);
            }
            return BitConverter.ToUInt32(b, 0);
        }

        /// <summary>
        /// ストリームから8バイト読み込む
        /// </summary>
        /// <param name="s">読み込みストリーム</param>
        /// <returns>読み込んだ8バイトのデータ</returns>
        public static Int64 Int64FromStream(Stream s)
        {
            byte[] b = new byte[8];
            Communication.PacketHelper.ReadFully(s, b);
            if (BitConverter.IsLittleEndian)
            {
                Array.Reverse(b);
            }
            return BitConverter.ToInt64(b, 0);
        }
        /// <summary>
        /// ストリームからギッド読み込む
        /// </summary>
        /// <param name="s">読み込みストリーム</param>
        /// <returns>読み込んだギッドのデータ</returns>
        public static Guid GuidFromStream(Stream s)
        {
            byte[] b = new byte[16];
            Communication.PacketHelper.ReadFully(s, b);
            if (BitConverter.IsLittleEndian)
            {
                // The same three reversals as in WriteGuid turn the big-endian bytes back into the
                // layout the Guid constructor expects.
                Array.Reverse(b, 0, 4);
                Array.Reverse(b, 4, 2);
                Array.Reverse(b, 6, 2);
            }
            return new Guid(b);
        }

        /// <summary>
        /// 文字列をバイト配列に変換する
        /// </summary>
        /// <param name="s">変換の対象の文字列</param>
        /// <returns>変換したバイト配列</returns>
        public static byte[] S2B(string s)
        {
            // ASCII encoding turns any character outside its range into a question mark, so
            // identifiers built from the resources must be plain ASCII to keep their meaning.
            return Encoding.ASCII.GetBytes(s);
        }
    }
}
