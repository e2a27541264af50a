/*
 * Serializable snapshot of one display path: the DisplayPath, its DisplayCapability, the adapter
 * and source names, and an active flag. All of them are fixed at construction and exposed only
 * through getters.
 */
using System;

namespace Quasalia.Komado.KomadoCore.Ccd
{
    [Serializable]
    public class DisplayPathState
    {
        private DisplayPath displayPath;
        private DisplayCapability displayCapability;
        private bool active;
        private string adapterName;
        private string sourceName;

        /// <summary>
        /// The parameter order differs from the field order: the active flag comes last, after the
        /// two names.
        /// </summary>
        public DisplayPathState(DisplayPath path, DisplayCapability displayCapability, string adapterName, string sourceName, bool active)
        {
            this.displayPath = path;
            this.displayCapability = displayCapability;
            this.active = active;
            this.adapterName = adapterName;
            this.sourceName = sourceName;
        }

        public DisplayPath Path { get { return this.displayPath; } }
        public DisplayCapability Capability { get { return this.displayCapability; } }
        public bool Active { get { return this.active; } }
        public String AdapterName { get { return this.adapterName; } }
        public String SourceName { get { return this.sourceName; } }

    }
}
