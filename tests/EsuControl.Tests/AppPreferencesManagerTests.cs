/*
 * Checks AppPreferencesManager against an in-memory store. It covers the defaults given for an
 * empty store and values written by one manager being read by another. It checks that
 * PropertyChanged and store writes happen only on real changes. It also checks the programmer URI
 * list built from the connection type. Keys are written straight into the store to seed a manager
 * before it is constructed.
 */
using System.Collections.Generic;
using Brilavel.EsuControl.Core;
using Brilavel.EsuControl.Core.Application;
using Xunit;

namespace Brilavel.EsuControl.Tests
{
    public class AppPreferencesManagerTests
    {
        /// <summary>
        /// A new store per test, so no test sees another's saved keys.
        /// </summary>
        private readonly MemoryPreferences _store = new MemoryPreferences();

        [Fact]
        public void EmptyStoreGivesTheDefaults()
        {
            var manager = new AppPreferencesManager(_store);

            Assert.Equal(0, manager.TermsOfUseVersionAccepted);
            Assert.Equal(AppConnectionType.Tcp, manager.ConnectionType);
            Assert.Equal("COM1", manager.Uart);
            Assert.True(manager.BatteryWarning);
            var defaults = new ProgrammerNetworkConfig(
                new ProgrammerIpConfig(true, new IpV4Address(172, 31, 0, 1), new IpV4Address(255, 255, 0, 0), new IpV4Address(172, 31, 0, 1)),
                new ProgrammerWifiConfig(false, "RVP 700", WifiSecurity.Open, "", 1));
            Check.SameConfig(defaults, manager.NetworkConfig);
            Check.SameConfig(defaults, manager.DefaultNetworkConfig);
            // Reading the defaults must write nothing back, so the store stays empty until a
            // setter changes a value.
            Assert.Empty(_store.Values);
        }

        [Fact]
        public void SavedValuesAreLoadedByANewManager()
        {
            var config = Check.Config(WifiSecurity.WpaAesPsk, "secret");
            var manager = new AppPreferencesManager(_store);
            manager.TermsOfUseVersionAccepted = 1;
            manager.ConnectionType = AppConnectionType.Uart;
            manager.Uart = "/dev/ttyS3";
            manager.BatteryWarning = false;
            manager.NetworkConfig = config;

            // A second manager over the same store sees every value, so each setter must write
            // through to the store at once.
            var loaded = new AppPreferencesManager(_store);
            Assert.Equal(1, loaded.TermsOfUseVersionAccepted);
            Assert.Equal(AppConnectionType.Uart, loaded.ConnectionType);
            Assert.Equal("/dev/ttyS3", loaded.Uart);
            Assert.False(loaded.BatteryWarning);
            Check.SameConfig(config, loaded.NetworkConfig);
        }

        [Fact]
        public void PropertyChangedOnlyOnARealChange()
        {
            var manager = new AppPreferencesManager(_store);
            var changed = new List<string>();
            manager.PropertyChanged += (s, e) => changed.Add(e.PropertyName);

            manager.TermsOfUseVersionAccepted = 0;
            manager.ConnectionType = AppConnectionType.Tcp;
            // The concatenation makes a new string instance equal to "COM1", so the no-change
            // check must compare by value, not by reference.
            manager.Uart = "COM" + 1;
            manager.BatteryWarning = true;
            // Assigning the current object back must raise nothing.
            manager.NetworkConfig = manager.NetworkConfig;
            Assert.Empty(changed);
            // Unchanged assignments must also leave the store untouched.
            Assert.Empty(_store.Values);

            manager.TermsOfUseVersionAccepted = 1;
            manager.ConnectionType = AppConnectionType.Uart;
            manager.Uart = "COM2";
            manager.BatteryWarning = false;
            // Unlike the assignment of the current object above, this one is expected to count as
            // a change and raise NetworkConfig.
            manager.NetworkConfig = manager.DefaultNetworkConfig;
            Assert.Equal(new[] { "TermsOfUseVersionAccepted", "ConnectionType", "Uart", "BatteryWarning", "NetworkConfig" }, changed);
        }

        /// <summary>
        /// With TCP, the configured address comes first, then the default 172.31.0.1. When both are
        /// the same the URI is listed once. With UART, the configured port comes first, then COM1.
        /// </summary>
        [Theory]
        [InlineData(AppConnectionType.Tcp, "192.168.1.5", "tcp://192.168.1.5:1234/ tcp://172.31.0.1:1234/")]
        [InlineData(AppConnectionType.Tcp, "172.31.0.1", "tcp://172.31.0.1:1234/")]
        [InlineData(AppConnectionType.Uart, "/dev/ttyS1", "serial:///dev/ttyS1/ serial://COM1/")]
        public void ProgrammerUrisFollowTheConnectionType(AppConnectionType type, string configured, string expected)
        {
            _store.WriteEnum("app.connectionType", type);
            // The key written depends on the type, so each case only overrides the address that
            // its connection type uses.
            _store.WriteString(type == AppConnectionType.Tcp ? "programmer.ip.address" : "app.uart", configured);

            // The expected list is given space-separated and split into its URIs.
            Assert.Equal(expected.Split(' '), new AppPreferencesManager(_store).GenerateProgrammerUriList());
        }
    }
}
