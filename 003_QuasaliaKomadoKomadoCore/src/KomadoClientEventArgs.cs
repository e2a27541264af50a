/*
 * Event arguments that carry only a ClientCallbackCause, set once in the constructor.
 */
using System;

namespace Quasalia.Komado.KomadoCore
{
    public class KomadoClientEventArgs : EventArgs
    {
        public KomadoClientEventArgs(ClientCallbackCause c)
        {
            Cause = c;
        }
        public ClientCallbackCause Cause { get; private set; }
    }
}
