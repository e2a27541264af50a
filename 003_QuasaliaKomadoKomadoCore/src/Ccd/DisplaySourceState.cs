/*
 * Pairs a DisplayCapability with an active flag, both fixed at construction and read-only
 * afterwards.
 */
namespace Quasalia.Komado.KomadoCore.Ccd
{
    public class DisplaySourceState
    {
        DisplayCapability capability;
        bool active;

        public DisplaySourceState(DisplayCapability capability, bool activeFlag)
        {
            this.capability = capability;
            this.active = activeFlag;
        }

        public DisplayCapability Capability { get { return this.capability; } }
        public bool Active { get { return this.active; } }
    }
}
