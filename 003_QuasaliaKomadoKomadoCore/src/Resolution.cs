/*
 * Wraps a Size as a serializable value whose equality and hash follow the size alone. Two separate
 * 1024x768 instances are therefore equal, match in a list Contains and hash alike.
 */
using System;
using System.Drawing;

namespace Quasalia.Komado.KomadoCore
{
    /// <summary>
    /// ディスプレイが表示できる解像度。サイズが等しければ等価とみなす。
    /// </summary>
    [Serializable]
    public class Resolution : IEquatable<Resolution>
    {
        private Size size;

        public Resolution(Size size)
        {
            this.size = size;
        }

        /// <summary>
        /// 幅と高さ
        /// </summary>
        public Size Size { get { return this.size; } }

        public bool Equals(Resolution other)
        {
            // A null is unequal; Equals(object) also lands here with null when given anything that
            // is not a Resolution.
            if (other == null) { return false; }
            return this.size.Equals(other.size);
        }

        public override bool Equals(object obj)
        {
            return this.Equals(obj as Resolution);
        }

        public override int GetHashCode()
        {
            return this.size.GetHashCode();
        }
    }
}
