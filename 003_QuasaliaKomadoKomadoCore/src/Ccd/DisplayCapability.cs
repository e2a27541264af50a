/*
 * Serializable holder pairing a DisplayInfo source with the resolutions it offers. Both references
 * are stored as given and exposed read-only.
 */
using System;
using System.Collections.Generic;

namespace Quasalia.Komado.KomadoCore.Ccd
{
    [Serializable]
    public class DisplayCapability
    {
        DisplayInfo source;
        IList<Resolution> resolutions;
        public DisplayCapability(DisplayInfo source, IList<Resolution> resolutions)
        {
            this.source = source;
            this.resolutions = resolutions;
        }
        public DisplayInfo Source { get { return this.source; } }
        public IList<Resolution> Resolutions { get { return this.resolutions; } }
    }
}
