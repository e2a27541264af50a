using System.Collections.Generic;
using System.Linq;
using DisplayDevices;
using Quasalia.Komado.KomadoCore;

namespace Quasalia.Komado.NativeBridge
{
    /// <summary>
    /// Keeps the Komado video from being the primary display.
    /// </summary>
    public static class WatchDog
    {
        /// <summary>
        /// When the Komado video is the primary display, makes another display of the list primary
        /// through the display host. True when it did.
        /// </summary>
        public static bool RescuePrimaryKomadoVideo(IList<Display> displays)
        {
            if (!displays.Any(d => d.IsKomadoVideo && d.IsPrimary)) { return false; }
            var other = displays.FirstOrDefault(d => !d.IsKomadoVideo);
            return other != null && DisplayHost.SetPrimary(other.Name);
        }
    }
}
