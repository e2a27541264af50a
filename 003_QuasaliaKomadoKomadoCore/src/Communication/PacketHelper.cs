/*
 * Serializes and parses the fixed binary fields of Kmd packets on a Stream. Every number goes over
 * the wire big-endian: the writers reverse BitConverter bytes on little-endian hosts, and the
 * readers reverse them back after ReadFully has filled a buffer of the exact width. Rectangles and
 * sizes are built from these primitives in left, top, right, bottom or width, height order, as
 * 32-bit, 16-bit or float values. Names use a fixed 240-byte zero-padded UTF-8 field. Each reader
 * consumes exactly the bytes its matching writer produced, so packet code must call them in the
 * same order on both sides.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Drawing;
using Quasalia.Komado.KomadoCore.Properties;

namespace Quasalia.Komado.KomadoCore.Communication {
    static class PacketHelper {
        /// <summary>
        /// Byte width of a fixed name field on the wire, written and read whole even for short
        /// names.
        /// </summary>
        public const int SizeOfName = 240;
        /// <summary>
        /// Most characters taken from a name; at 3 UTF-8 bytes at most per single UTF-16 char, 40
        /// of them fit within SizeOfName.
        /// </summary>
        public const int LengthOfName = 40;

        public static void WriteUInt32(Stream s, UInt32 v) {
            // Example: 0x01020304 gives bytes 04 03 02 01 on a little-endian host, reversed to 01
            // 02 03 04 before writing.
            byte[] work = BitConverter.GetBytes(v);
            if (BitConverter.IsLittleEndian == true) {
                Array.Reverse(work);
            }
            s.Write(work, 0, work.Length);
        }

        public static void WriteInt64(Stream s, Int64 v) {
            byte[] work = BitConverter.GetBytes(v);
            if (BitConverter.IsLittleEndian == true) {
                Array.Reverse(work);
            }
            s.Write(work, 0, work.Length);
        }

        public static void WriteInt16(Stream s, Int16 v) {
            byte[] work = BitConverter.GetBytes(v);
            if (BitConverter.IsLittleEndian == true) {
                Array.Reverse(work);
            }
            s.Write(work, 0, work.Length);
        }

        public static void WriteFloat(Stream s, float v) {
            byte[] work = BitConverter.GetBytes(v);
            if (BitConverter.IsLittleEndian == true) {
                Array.Reverse(work);
            }
            s.Write(work, 0, work.Length);
        }

        public static void WriteGuid(Stream s, Guid guid) {
            // Guid.ToByteArray stores its first three fields (4, 2 and 2 bytes) in little-endian
            // order. Reversing just those ranges puts all 16 bytes in the order the GUID is
            // written as text, and GuidFromStream undoes the same three ranges.
            byte[] work = guid.ToByteArray();
            if (BitConverter.IsLittleEndian == true) {
                Array.Reverse(work, 0, 4);
                Array.Reverse(work, 4, 2);
                Array.Reverse(work, 6, 2);
            }
            s.Write(work, 0, work.Length);
        }

        public static void WriteRectangle(Stream s, Rectangle r) {
            // Writes the right and bottom edges, not width and height. In the default unchecked
            // context the cast keeps the bit pattern, so -5 goes out as 0xFFFFFFFB and
            // RectFromStream casts it back to -5.
            WriteUInt32(s, (UInt32)r.Left);
            WriteUInt32(s, (UInt32)r.Top);
            WriteUInt32(s, (UInt32)r.Right);
            WriteUInt32(s, (UInt32)r.Bottom);
        }

        public static void WriteSize(Stream s, Size size) {
            WriteUInt32(s, (UInt32)size.Width);
            WriteUInt32(s, (UInt32)size.Height);
        }

        public static void WriteRectangleWithShort(Stream s, Rectangle r) {
            // Each edge is cast to Int16, so values outside -32768 to 32767 wrap: 40000 is sent as
            // -25536.
            WriteInt16(s, (Int16)r.Left);
            WriteInt16(s, (Int16)r.Top);
            WriteInt16(s, (Int16)r.Right);
            WriteInt16(s, (Int16)r.Bottom);
        }

        public static void WriteSizeWithShort(Stream s, Size size) {
            WriteInt16(s, (Int16)size.Width);
            WriteInt16(s, (Int16)size.Height);
        }

        public static void WriteRectangleF(Stream s, RectangleF r) {
            WriteFloat(s, r.Left);
            WriteFloat(s, r.Top);
            WriteFloat(s, r.Right);
            WriteFloat(s, r.Bottom);
        }

        public static void WriteSizeF(Stream s, SizeF size) {
            WriteFloat(s, size.Width);
            WriteFloat(s, size.Height);
        }

        public static void WritePointF(Stream s, PointF p) {
            WriteFloat(s, p.X);
            WriteFloat(s, p.Y);
        }

        public static void WriteFixedString(Stream s, string str) {
            byte[] data = new byte[SizeOfName];
            Array.Clear(data, 0, data.Length);
            // Encodes at most the first 40 characters into the start of the zeroed buffer, and the
            // remaining bytes stay zero as padding. For example, "Desk" fills 4 bytes followed by
            // 236 zeros.
            Encoding.UTF8.GetBytes(str, 0, Math.Min(str.Length, PacketHelper.LengthOfName), data, 0);

            s.Write(data, 0, data.Length);
        }

        /// <summary>
        /// Reads until the buffer is full, since a network stream may return fewer bytes than asked
        /// for in one Read. Bytes past the end of the stream stay zero; every reader below uses it.
        /// </summary>
        public static void ReadFully(Stream s, byte[] buffer) {
            int done = 0, got;
            // Each pass asks only for the bytes still missing, starting at done, so partial reads
            // are appended in place.
            while (done < buffer.Length && (got = s.Read(buffer, done, buffer.Length - done)) > 0) {
                done += got;
            }
        }

        public static uint UInt32FromStream(Stream s) {
            byte[] work = new byte[4];
            ReadFully(s, work);
            if (BitConverter.IsLittleEndian == true) {
                Array.Reverse(work);
            }
            return BitConverter.ToUInt32(work, 0);
        }

        public static Int64 Int64FromStream(Stream s) {
            byte[] work = new byte[8];
            ReadFully(s, work);
            if (BitConverter.IsLittleEndian == true) {
                Array.Reverse(work);
            }
            return BitConverter.ToInt64(work, 0);
        }

        public static Int16 Int16FromStream(Stream s) {
            byte[] work = new byte[2];
            ReadFully(s, work);
            if (BitConverter.IsLittleEndian == true) {
                Array.Reverse(work);
            }
            return BitConverter.ToInt16(work, 0);
        }

        public static float FloatFromStream(Stream s) {
            byte[] work = new byte[4];
            ReadFully(s, work);
            if (BitConverter.IsLittleEndian == true) {
                Array.Reverse(work);
            }
            return BitConverter.ToSingle(work, 0);
        }

        public static Guid GuidFromStream(Stream s) {
            byte[] work = new byte[16];
            ReadFully(s, work);
            if (BitConverter.IsLittleEndian == true) {
                Array.Reverse(work, 0, 4);
                Array.Reverse(work, 4, 2);
                Array.Reverse(work, 6, 2);
            }
            // The buffer must get the same three field reversals as WriteGuid, or the first three
            // fields of the GUID come back byte-swapped.
            return new Guid(work);
        }

        public static Rectangle RectFromStream(Stream s) {
            UInt32 left, top, right, bottom;
            left = UInt32FromStream(s);
            top = UInt32FromStream(s);
            right = UInt32FromStream(s);
            bottom = UInt32FromStream(s);

            // FromLTRB rebuilds width and height as right minus left and bottom minus top. For
            // example, 10, 20, 110, 70 gives a 100 by 50 rectangle at (10, 20).
            return Rectangle.FromLTRB((int)left, (int)top, (int)right, (int)bottom);
        }

        public static Rectangle RectFromStreamWithShort(Stream s) {
            Int16 left, top, right, bottom;
            left = Int16FromStream(s);
            top = Int16FromStream(s);
            right = Int16FromStream(s);
            bottom = Int16FromStream(s);

            return Rectangle.FromLTRB(left, top, right, bottom);
        }

        public static RectangleF RectFFromStream(Stream s) {
            float left, top, right, bottom;
            left = FloatFromStream(s);
            top = FloatFromStream(s);
            right = FloatFromStream(s);
            bottom = FloatFromStream(s);

            return RectangleF.FromLTRB(left, top, right, bottom);
        }

        public static Size SizeFromStream(Stream s) {
            UInt32 width, height;
            width = UInt32FromStream(s);
            height = UInt32FromStream(s);

            return new Size((int)width, (int)height);
        }

        public static Size SizeFromStreamWithShort(Stream s) {
            Int16 width, height;
            width = Int16FromStream(s);
            height = Int16FromStream(s);

            return new Size(width, height);
        }

        public static SizeF SizeFFromStream(Stream s) {
            float width, height;
            width = FloatFromStream(s);
            height = FloatFromStream(s);

            return new SizeF(width, height);
        }

        public static PointF PointFFromStream(Stream s) {
            float x, y;
            x = FloatFromStream(s);
            y = FloatFromStream(s);

            return new PointF(x, y);
        }

        public static String FixedStringFromStream(Stream s) {
            byte[] data = new byte[PacketHelper.SizeOfName];
            ReadFully(s, data);

            // Decodes all 240 bytes and strips the zero padding from both ends, so a field holding
            // "Desk" and 236 zeros returns "Desk".
            return Encoding.UTF8.GetString(data).Trim('\0');
        }

        public static byte[] S2B(string s) {
            // Encoding.ASCII gives one byte per character and replaces any non-ASCII character
            // with '?'.
            return Encoding.ASCII.GetBytes(s);
        }

        public static UInt32 Version {
            // Example: major "2" and minor "7" give 2 * 100 + 7 = 207. UInt32.Parse throws
            // FormatException when a resource is not a plain number.
            get {
                // x.yy = zzz という表記で来るので、整数に戻す
                return UInt32.Parse(Resources.KMD_MAJOR_VER) * 100 + UInt32.Parse(Resources.KMD_MINOTR_VER);
            }
        }
    }
}
