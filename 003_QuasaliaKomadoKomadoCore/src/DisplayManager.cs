/*
 * Reads the host's display devices into Display snapshots, changes their placement through
 * DisplayHost, and then reads them again so Displays reflects what the host actually applied.
 * Displays is only replaced by EnumerateDisplayInfo, which each changing method calls after its
 * host call. ChangeResolution fits a request to a supported size and an allowed placement through
 * Utilities before applying it. AttachKomadoVideo gives a detached video device a spot beside the
 * others at its first supported size, and DetachKomadoVideo removes it by giving it an empty size.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using DisplayDevices;

namespace Quasalia.Komado.KomadoCore
{
    /// <summary>
    /// ホストのディスプレイ設定を通してディスプレイとKomadoのビデオを管理する
    /// </summary>
    internal class DisplayManager : IDisplayManager
    {
        /// <summary>
        /// Empty until the first EnumerateDisplayInfo call, and replaced as a whole on each call.
        /// </summary>
        private IList<Display> displays = new List<Display>();

        public IList<Display> Displays { get { return this.displays; } }

        public bool IsAvailableKomadoVideo { get { return KomadoVideoDevice() != null; } }

        /// <summary>
        /// デスクトップに接続されているディスプレイを取得し、Displaysとして保持する
        /// </summary>
        public IList<Display> EnumerateDisplayInfo()
        {
            // Devices with an empty size are detached and are left out, so a detached Komado video
            // is missing here while IsAvailableKomadoVideo still finds it.
            this.displays = DisplayHost.EnumDevices().Where(d => !d.Size.IsEmpty).Select(d => new Display(d.DeviceName, d.IsPrimary, d.IsKomadoVideo,
                new AttachedRectangle(d.Position, new Resolution(d.Size)), ToResolutions(d))).ToList();
            return this.displays;
        }

        public Resolution ChangeResolution(Display display, AttachedRectangle attachedRectangle)
        {
            // The display is looked up by name in a fresh enumeration, so a display that has since
            // been detached gives null.
            var current = Utilities.FindDisplay(display, EnumerateDisplayInfo());
            if (current == null) { return null; }
            // Example from the tests: 1100x800 asked of the Komado video gives 1024x768, its
            // nearest smaller supported size.
            var resolution = Utilities.FindApproximatelyResolution(current.Resolutions, attachedRectangle.Resolution.Size);
            // Uses the list just refreshed by the lookup above, so the layout sees the current
            // positions of the other displays.
            var rect = Utilities.LayoutDisplayRectangle(this.displays, current, new Rectangle(attachedRectangle.Location, resolution.Size));
            bool changed = DisplayHost.SetPositionAndSize(current.Name, rect.Location, rect.Size);
            // Reread even when the host refused the change, so Displays never keeps a placement
            // the host did not apply.
            EnumerateDisplayInfo();
            return changed ? resolution : null;
        }

        public bool AttachKomadoVideo()
        {
            var video = KomadoVideoDevice();
            if (video == null) { return false; }
            if (video.Size.IsEmpty)
            {
                // The video is placed beside the attached displays at its first supported size;
                // with one 1920-wide monitor, the tests find it at (1920, 0).
                var rect = Utilities.LayoutDefaultRectangle(EnumerateDisplayInfo(), null, video.SupportedSizes[0]);
                DisplayHost.SetPositionAndSize(video.DeviceName, rect.Location, rect.Size);
            }
            // Success is judged by the reread list rather than by the host call, so a video that
            // was already attached also counts.
            return EnumerateDisplayInfo().Any(d => d.IsKomadoVideo);
        }

        public bool DetachKomadoVideo()
        {
            var video = KomadoVideoDevice();
            // An empty size makes the host detach the device; with no video device, detached is
            // false and the host is not called.
            bool detached = video != null && DisplayHost.SetPositionAndSize(video.DeviceName, Point.Empty, Size.Empty);
            EnumerateDisplayInfo();
            return detached;
        }

        private static DisplayDevice KomadoVideoDevice()
        {
            return DisplayHost.EnumDevices().FirstOrDefault(d => d.IsKomadoVideo);
        }

        private static IList<Resolution> ToResolutions(DisplayDevice device)
        {
            return device.SupportedSizes.Select(s => new Resolution(s)).ToList();
        }
    }
}
