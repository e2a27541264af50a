/*
 * Extension methods that append rectangles as comma-separated edges and byte arrays as hex text.
 */
using System;
using System.Linq;
using System.Text;
using System.Drawing;

namespace Quasalia.Komado.KomadoCore.Communication {
    static class StringBuilderExpand {
        public static StringBuilder AppendValue(this StringBuilder sb, Rectangle r) {
            // Rectangle(1, 2, 3, 4) appends "1,2,4,6"; Rectangle.Empty appends nothing.
            if (r != Rectangle.Empty) {
                sb.Append(r.Left).Append(',');
                sb.Append(r.Top).Append(',');
                sb.Append(r.Right).Append(',');
                sb.Append(r.Bottom);
            }
            return sb;
        }

        public static StringBuilder AppendValue(this StringBuilder sb, byte[] bytes) {
            foreach (byte b in bytes)
                sb.Append(String.Format("{0,0:X2}", b));
            return sb;
        }
    }
}
