/*
 * Read-only pairing of an IP address with a name, both set at construction.
 */
using System.Net;

namespace Quasalia.Komado.KomadoCore
{
    public class KomadoPoint
    {
        public KomadoPoint(IPAddress ip, string name)
        {
            Address = ip;
            Name = name;
        }
        public IPAddress Address { get; private set; }
        public string Name { get; private set; }
    }
}
