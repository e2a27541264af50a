/*
 * Display lookup and layout helpers. FindDisplay and FindResolution return the first match or
 * null. FindApproximatelyResolution falls back through looser and looser rules, so it returns null
 * only for an empty list. LayoutDisplayRectangle keeps a proposed rectangle only if it overlaps no
 * other display but touches one; otherwise it places the rectangle to the right of the union
 * computed by CalcJoinDisplays.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using Quasalia.Komado.KomadoCore.Ccd;

namespace Quasalia.Komado.KomadoCore
{
    public static class Utilities
    {
        /// <summary>
        /// displaysの中にdisplayを条件でマッチングして最初にマッチングしたその条件のDisplay実体を返します。
        /// </summary>
        /// <param name="display">検索条件になるDisplay</param>
        /// <param name="displays">検索するdisplaysリスト</param>
        /// <returns>検索でマッチングした実体を返します。無い場合はnullを返します。</returns>
        public static Display FindDisplay(Display display, IList<Display> displays)
        {
            // Matching uses Display.CompareSignature rather than reference equality, so the result
            // may be a different instance from the argument.
            return displays.Where(d => d.CompareSignature(display)).FirstOrDefault();
        }
        /// <summary>
        /// displayのResolutionの中に、sizeと等しいResolutionの実体があるか検索し、あった場合はその実体を返しす。
        /// </summary>
        /// <param name="display">対象とするDisplay</param>
        /// <param name="size">検索条件となるSize</param>
        /// <returns>見つかったら一致するResolutionを返し、無かった場合はnullになります</returns>
        public static Resolution FindResolution(Display display, Size size)
        {
            return FindResolution(display.Resolutions, size);
        }

        public static Resolution FindResolution(IList<Resolution> resolutions, Size size)
        {
            return resolutions.Where(r => r.Size.Equals(size)).FirstOrDefault();
        }

        public static Resolution FindApproximatelyResolution(IList<Resolution> resolutions, Size size)
        {
            if (resolutions.Count == 0) { return null; }

            var s = resolutions.Where(r => r.Size.Equals(size)).FirstOrDefault();
            if (s == null)
            {
                //指定サイズ以下のものでもっとも近いもの(表示画素数で評価)
                s = resolutions.Where(r => r.Size.Width <= size.Width && r.Size.Height <= size.Height && (r.Size.Width * r.Size.Height) <= (size.Width * size.Height)).OrderByDescending(r => r.Size.Height * r.Size.Width).ThenByDescending(r => (size.Width >= size.Height) ? r.Size.Width : r.Size.Height).FirstOrDefault();
            }
            if (s == null)
            {
                //指定サイズの縦横の向きに合わせた640x480のもの
                s = resolutions.Where(r => r.Size.Equals((size.Width < size.Height) ? new Size(480, 640) : new Size(640, 480))).FirstOrDefault();
            }

            if (s == null)
            {
                // なかった場合は強引に広義の横長のものを検索
                s = resolutions.Where(r => r.Size.Width > r.Size.Height).FirstOrDefault();
            }

            if (s == null)
            {
                // それでもない場合は一番上のものを使用する
                s = resolutions[0];
            }
            return s;
        }

        public static Rectangle CalcJoinDisplays(IList<Display> displays, IList<Display> exceptDisplays)
        {
            // Union with this empty start also pulls in the origin. For example, a single display
            // at (1920,0,1280,1024) yields (0,0,3200,1024).
            var r = Rectangle.Empty;
            foreach (var d in displays.Except(exceptDisplays))
            {
                r = Rectangle.Union(r, d.Current.Rectangle);
            }
            return r;
        }

        public static Rectangle LayoutDefaultRectangle(IList<Display> displays, Display exceptDisplay, Size s)
        {
            return new Rectangle(CalcJoinDisplays(displays, new List<Display>() { exceptDisplay }).Right, 0, s.Width, s.Height);
        }

        public static Rectangle LayoutDisplayRectangle(IList<Display> displays, Display exceptDisplay, Rectangle rect)
        {
            // 現在位置が重なっていないかチェック
            var overlapDisplay = displays.Where(di => di != exceptDisplay && di.Current.Rectangle.IntersectsWith(rect)).FirstOrDefault();

            if (overlapDisplay != null)
            {
                return LayoutDefaultRectangle(displays, exceptDisplay, rect.Size);
            }

            // 現在の場所がディスプレイ座標のどこかに引っかかっているか確認
            var edgeStrips = new List<Rectangle>()
            {
                new Rectangle(rect.Location + new Size(-1,  0), new Size( 1,        rect.Height)),
                new Rectangle(rect.Location + new Size( 0, -1), new Size(rect.Width,        1 )),
                new Rectangle(rect.Location + new Size(rect.Width, 0), new Size( 1,        rect.Height)),
                new Rectangle(rect.Location + new Size( 0, rect.Height), new Size(rect.Width,        1 )),
            };
            
            bool touchesAnyDisplay = false;

            foreach (var di in displays)
            {
                // FirstOrDefault over rectangles yields Rectangle.Empty when no strip matches, so
                // a non-empty result means this display touches the rectangle.
                if (edgeStrips.Where(r => di != exceptDisplay && di.Current.Rectangle.IntersectsWith(r)).FirstOrDefault().IsEmpty == false)
                {
                    touchesAnyDisplay = true;
                    break;
                }
            }

            if (!touchesAnyDisplay)
            {
                return LayoutDefaultRectangle(displays, exceptDisplay, rect.Size);
            }
            return rect;
        }
    }
}
