/*
 * Checks the settings read from the resources: the TCP and UDP ports differ and both lie in the
 * range 1 to 65535, and the UDP receive timeout is positive.
 */
using Quasalia.Komado.KomadoCore;
using Xunit;

namespace Quasalia.Komado.Tests
{
    public class SettingsTests
    {
        [Fact]
        public void SettingsReadTheirValuesFromTheResources()
        {
            Assert.NotEqual(KomadoSettings.DefaultTcpPort, KomadoSettings.DefaultUdpPort);
            Assert.InRange(KomadoSettings.DefaultTcpPort, 1, 65535);
            Assert.InRange(KomadoSettings.DefaultUdpPort, 1, 65535);
            Assert.True(KomadoSettings.UdpYellReceiveTimeout > 0);
        }
    }
}
