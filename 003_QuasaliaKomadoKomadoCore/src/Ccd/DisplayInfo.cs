/*
 * An empty serializable class with no fields or members.
 */
using System;

namespace Quasalia.Komado.KomadoCore.Ccd
{
    [Serializable]
    public class DisplayInfo
    {
    }
}
