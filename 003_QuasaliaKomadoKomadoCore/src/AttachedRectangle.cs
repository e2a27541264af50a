/*
 * Immutable pairing of a top-left Point with a Resolution, from which a System.Drawing Rectangle
 * is built on demand. Equality and hashing combine both parts by value, using Point equality and
 * Resolution.Equals, so two instances at the same position with equal resolutions compare equal
 * and hash alike.
 */
using System;
using System.Drawing;

namespace Quasalia.Komado.KomadoCore
{
    /// <summary>
    /// KomadoではRectを使用しない。サイズを他後通知に使用するため、まずここが変わらない限り切り替えない。
    /// </summary>
    public class AttachedRectangle : IEquatable<AttachedRectangle>
    {
        private Point location;
        private Resolution resolution;

        public AttachedRectangle(Point location, Resolution resolution)
        {
            this.location = location;
            this.resolution = resolution;
        }
        /// <summary>
        /// 左上の座標
        /// </summary>
        public Point Location { get { return this.location; } }
        /// <summary>
        /// 解像度情報、ここからサイズも取得できる
        /// </summary>
        public Resolution Resolution { get { return this.resolution; } }
        /// <summary>
        /// Rectangle構造体を計算して返す
        /// </summary>
        public Rectangle Rectangle
        {
            get
            {
                // Recomputed on every read from the location and the resolution's Size. For
                // example, location (1920, 0) with a 1280x1024 size gives a rectangle whose Right
                // is 3200.
                return new Rectangle(this.location, this.resolution.Size);
            }
        }

        /// <summary>
        /// 等価確認
        /// </summary>
        /// <param name="other">比較されるAttachedRectangle</param>
        /// <returns>等しければtrue</returns>
        public bool Equals(AttachedRectangle other)
        {
            if(other == null) { return false; }
            return this.location.Equals(other.location) && this.resolution.Equals(other.resolution);
        }

        public override bool Equals(object obj)
        {
            if (obj == null) return false;
            // The type test before the cast makes an object of another type return false instead
            // of throwing.
            return obj is AttachedRectangle && this.Equals((AttachedRectangle)obj);
        }

        public override int GetHashCode()
        {
            return this.location.GetHashCode() ^ this.resolution.GetHashCode();
        }
    }
}
