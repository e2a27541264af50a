/*
 * Checks DisplayManager against DisplayHost's in-memory devices, and the Utilities layout rules on
 * hand-built displays. The manager test depends on the host's starting state of one primary
 * 1920x1080 monitor and a detached Komado video. It puts that state back by detaching in finally,
 * since the devices last for the whole process. The layout tests trace how a requested size falls
 * back to a supported resolution, and when a requested placement is kept or replaced by the
 * default spot to the right of the other displays.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Quasalia.Komado.KomadoCore;
using Xunit;

namespace Quasalia.Komado.Tests
{
    public class DisplayManagerTests
    {
        [Fact]
        public void AttachesResizesAndDetachesTheKomadoVideo()
        {
            var manager = Manager.MakeDisplayManager();
            Assert.True(manager.IsAvailableKomadoVideo);
            // Displays stays empty until the first enumeration.
            Assert.Empty(manager.Displays);
            // The detached Komado video has an empty size and is left out, so only the monitor is
            // listed.
            var monitor = Assert.Single(manager.EnumerateDisplayInfo());
            Assert.True(monitor.IsPrimary);
            Assert.Equal(new Rectangle(0, 0, 1920, 1080), monitor.Current.Rectangle);
            try
            {
                Assert.True(manager.AttachKomadoVideo());
                var video = manager.Displays.Single(d => d.IsKomadoVideo);
                Assert.False(video.IsPrimary);
                // Placed to the right of the monitor, at x = 1920.
                Assert.Equal(new Point(1920, 0), video.Current.Location);
                Assert.Contains(video.Current.Resolution, video.Resolutions);

                // 1100x800 is not supported: the nearest smaller size is applied, moved off the monitor.
                var applied = manager.ChangeResolution(video, new AttachedRectangle(new Point(100, 100), new Resolution(new Size(1100, 800))));
                Assert.Equal(new Size(1024, 768), applied.Size);
                video = manager.Displays.Single(d => d.IsKomadoVideo);
                // The request at (100, 100) would overlap the monitor, so the 1024x768 goes to the
                // default spot at x = 1920.
                Assert.Equal(new Rectangle(1920, 0, 1024, 768), video.Current.Rectangle);
                // The monitor's placement is untouched.
                Assert.Equal(monitor.Current, manager.Displays.Single(d => !d.IsKomadoVideo).Current);
            }
            finally
            {
                // Detaching inside finally puts the host back in its starting state for later
                // tests.
                Assert.True(manager.DetachKomadoVideo());
            }
            var detached = Assert.Single(manager.Displays);
            Assert.False(detached.IsKomadoVideo);
            // After the detach, this name is no longer found in a fresh enumeration, so
            // ChangeResolution returns null.
            var gone = new Display(@"\\.\DISPLAY2", false, true, null, null);
            Assert.Null(manager.ChangeResolution(gone, new AttachedRectangle(Point.Empty, new Resolution(new Size(1024, 768)))));
        }
    }

    public class LayoutTests
    {
        static Resolution R(int w, int h) => new Resolution(new Size(w, h));

        /// <summary>
        /// Builds a test display that is primary when placed at the origin and supports only its
        /// own size.
        /// </summary>
        static Display At(string name, int x, int y, int w, int h) =>
            new Display(name, x == 0 && y == 0, false, new AttachedRectangle(new Point(x, y), R(w, h)), new List<Resolution> { R(w, h) });

        [Fact]
        public void NearestResolutionFallsBackStepByStep()
        {
            // Pixel counts: 1920x1080 is 2073600, 1280x720 is 921600 and 1024x768 is 786432;
            // 480x640 is the only portrait entry.
            var list = new List<Resolution> { R(1920, 1080), R(1280, 720), R(1024, 768), R(480, 640) };
            Assert.Same(list[1], Utilities.FindApproximatelyResolution(list, new Size(1280, 720)));
            // Nearest smaller by pixel count.
            Assert.Same(list[2], Utilities.FindApproximatelyResolution(list, new Size(1200, 800)));
            // Nothing smaller: 640x480 turned to the request's orientation.
            Assert.Same(list[3], Utilities.FindApproximatelyResolution(list, new Size(300, 500)));
            // No 640x480 either: the first landscape entry, else the first entry.
            Assert.Same(list[0], Utilities.FindApproximatelyResolution(list, new Size(500, 300)));
            // Only portrait entries and no 640x480: with no landscape entry, the first entry is
            // taken.
            var portrait = new List<Resolution> { R(768, 1024), R(800, 1280) };
            Assert.Same(portrait[0], Utilities.FindApproximatelyResolution(portrait, new Size(100, 100)));
            // An empty list gives null.
            Assert.Null(Utilities.FindApproximatelyResolution(new List<Resolution>(), new Size(1, 1)));

            var display = At("a", 0, 0, 800, 600);
            // FindResolution needs an exact match; 600x800 is not 800x600.
            Assert.Same(display.Resolutions[0], Utilities.FindResolution(display, new Size(800, 600)));
            Assert.Null(Utilities.FindResolution(display, new Size(600, 800)));
        }

        [Fact]
        public void PlacementStaysOnlyWhenItTouchesAndDoesNotOverlap()
        {
            var left = At(@"\\.\DISPLAY1", 0, 0, 1920, 1080);
            var right = At(@"\\.\DISPLAY3", 1920, 0, 1280, 1024);
            var moving = At(@"\\.\DISPLAY2", 5000, 5000, 800, 600);
            var displays = new List<Display> { left, right, moving };

            // FindDisplay matches by name alone and ignores position and size.
            Assert.Same(right, Utilities.FindDisplay(At(@"\\.\DISPLAY3", 9, 9, 1, 1), displays));
            Assert.Null(Utilities.FindDisplay(At("none", 0, 0, 1, 1), displays));
            // The join of all displays except the one excluded: 0 to 1920 and 1920 to 3200 wide,
            // 1080 high.
            Assert.Equal(new Rectangle(0, 0, 3200, 1080), Utilities.CalcJoinDisplays(displays, new List<Display> { moving }));
            // The default spot is to the right of the joined rectangle, at its top: x = 3200, y =
            // 0.
            Assert.Equal(new Rectangle(3200, 0, 800, 600), Utilities.LayoutDefaultRectangle(displays, moving, new Size(800, 600)));

            // Below the left monitor, touching it: kept.
            var below = new Rectangle(0, 1080, 800, 600);
            Assert.Equal(below, Utilities.LayoutDisplayRectangle(displays, moving, below));
            // Over a monitor, or touching nothing: moved to the default spot.
            Assert.Equal(new Rectangle(3200, 0, 800, 600), Utilities.LayoutDisplayRectangle(displays, moving, new Rectangle(100, 100, 800, 600)));
            Assert.Equal(new Rectangle(3200, 0, 800, 600), Utilities.LayoutDisplayRectangle(displays, moving, new Rectangle(5000, 5000, 800, 600)));
        }

        [Fact]
        public void AttachedRectanglesAreEqualByPlaceAndSize()
        {
            // Equality uses the location and the Resolution, whose own equality goes by size.
            var a = new AttachedRectangle(new Point(1, 2), R(800, 600));
            var same = new AttachedRectangle(new Point(1, 2), R(800, 600));
            Assert.True(a.Equals(same));
            Assert.True(a.Equals((object)same));
            Assert.Equal(a.GetHashCode(), same.GetHashCode());
            Assert.False(a.Equals(new AttachedRectangle(new Point(2, 1), R(800, 600))));
            Assert.False(a.Equals(new AttachedRectangle(new Point(1, 2), R(600, 800))));
            Assert.False(a.Equals(null));
            // Rectangle combines the location with the resolution's size.
            Assert.Equal(new Rectangle(1, 2, 800, 600), a.Rectangle);
        }
    }
}
