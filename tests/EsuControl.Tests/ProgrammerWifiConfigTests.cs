/*
 * Checks the constructor rules of the programmer's Wi-Fi settings: the SSID must always have
 * visible text, and a password is required only for secured networks.
 */
using System;
using Brilavel.EsuControl.Core;
using Xunit;

namespace Brilavel.EsuControl.Tests
{
    public class ProgrammerWifiConfigTests
    {
        [Fact]
        public void SsidMustHaveVisibleText()
        {
            Assert.Throws<ArgumentNullException>(() => new ProgrammerWifiConfig(true, "", WifiSecurity.Open, "", 1));
            // A whitespace-only SSID counts as empty.
            Assert.Throws<ArgumentNullException>(() => new ProgrammerWifiConfig(true, " \t", WifiSecurity.Open, "", 1));
        }

        [Fact]
        public void SecuredNetworkNeedsAPassword()
        {
            Assert.Throws<ArgumentNullException>(() => new ProgrammerWifiConfig(true, "net", WifiSecurity.WpaTkipPsk, null, 1));
            Assert.Throws<ArgumentNullException>(() => new ProgrammerWifiConfig(true, "net", WifiSecurity.Wpa2AesPsk, "", 1));
        }

        [Fact]
        public void OpenOrUnknownSecurityNeedsNoPassword()
        {
            Assert.Null(new ProgrammerWifiConfig(true, "net", WifiSecurity.Open, null, 1).Password);
            // For open or unknown security, a null or empty password is kept exactly as given.
            Assert.Equal("", new ProgrammerWifiConfig(true, "net", WifiSecurity.Unknown, "", 1).Password);
        }
    }
}
