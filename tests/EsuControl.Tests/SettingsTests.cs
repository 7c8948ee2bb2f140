/*
 * Exercises the settings page against the simulated programmer in the shared App fixture. It
 * covers the values shown, changes that reach the simulator, the stored preferences and the
 * battery warning popup. Each test that changes shared state, such as the network config, the
 * battery level or the popup hold, puts it back in a finally block or a closing assignment.
 */
using System.Threading.Tasks;
using Brilavel.EsuControl.Core;
using Brilavel.EsuControl.Core.Application;
using Brilavel.EsuControl.Core.ViewModel;
using Xunit;

namespace Brilavel.EsuControl.Tests
{
    /// <summary>Settings, the programmer's network settings and the battery warning.</summary>
    [Collection("App")]
    public class SettingsTests : AppTests
    {
        /// <summary>
        /// The initializer runs again for each test, since xUnit creates the class anew per test.
        /// </summary>
        private readonly SettingsViewModel _settings = AppFixture.ViewModel<SettingsViewModel>();

        public SettingsTests(AppFixture app) : base(app)
        {
        }

        [Fact]
        public async Task Settings_ShowBattery_CommitEcoMode_KeepPreferences_OpenWifi_ShowVersion()
        {
            Assert.Equal(App.Simulator.ChargeOfBattery, _settings.Programmer.ChargeOfBattery);
            Assert.Equal(Platform.Version, _settings.AppVersion);
            Assert.Equal((App.Preferences.ConnectionType, App.Preferences.Uart), (_settings.ConnectionType.Value, _settings.Uart));

            _settings.EcoMode = true;
            // The test polls until both the simulator and the app's programmer model report the
            // change.
            await Poll.Until(() => App.Simulator.IntelligentPowerSaving && App.Programmer.IntelligentPowerSavingEnabled, "eco mode on");
            _settings.EcoMode = false;
            await Poll.Until(() => !App.Simulator.IntelligentPowerSaving && !App.Programmer.IntelligentPowerSavingEnabled, "eco mode off");

            _settings.BatteryWarning = false;
            Assert.Equal(false, App.Store["app.batteryWarning"]);
            // The preference is set back so that it stays on for later tests.
            _settings.BatteryWarning = true;

            int opened = App.Platform.WifiSettingsOpened;
            _settings.OpenWifiSettingsButtonPressed();
            Assert.Equal(opened + 1, App.Platform.WifiSettingsOpened);
        }

        [Fact]
        public async Task NetworkSettings_AreRead_AppliedAfterConfirmation_RefusedValuesReported_DefaultsRestored()
        {
            var programmer = App.Programmer;
            // Saves the current configs for the finally block, which commits them back to the
            // programmer.
            var (ip, wifi) = (programmer.IpConfig, programmer.WifiConfig);
            Assert.Equal(("127.0.0.1", "255.0.0.0", true, "RVP 700"), (_settings.IpAddress, _settings.SubnetMask, _settings.DhcpEnabled, _settings.Ssid));
            try
            {
                _settings.IpAddress = "127.0.0.5";
                _settings.DhcpEnabled = false;
                _settings.Ssid = "Workshop";
                int popups = App.Popups.Count;
                // Applying first shows a confirmation popup. The stored address only follows once
                // the programmer reports the new one, hence the poll.
                _settings.ApplySettingsButtonPressed();
                await App.Popups.WaitFor(StringResources.NetworkSettingsView_ApplySettingsDialog_Title, popups);
                await Poll.Until(() => "127.0.0.5".Equals(App.Store["programmer.ip.address"]), "stored address follows the programmer's");
                var sim = App.Simulator;
                Assert.Equal(("127.0.0.5", false, "Workshop"), (sim.IpAddress.ToString(), sim.DhcpEnabled, sim.WifiSsid));

                _settings.Ssid = "";
                _settings.ApplySettingsButtonPressed();
                // The same popup count is reused, so WaitFor searches from before the first apply.
                // An empty SSID brings the error popup, and the simulator keeps the previous SSID.
                await App.Popups.WaitFor(StringResources.NetworkSettingsView_ApplySettingsError_Title, popups);
                Assert.Equal("Workshop", sim.WifiSsid);

                _settings.RestoreDefaultsButtonPressed();
                Assert.Equal(("172.31.0.1", "255.255.0.0", "172.31.0.1", true, "RVP 700", WifiSecurity.Open),
                    (_settings.IpAddress, _settings.SubnetMask, _settings.Gateway, _settings.DhcpEnabled, _settings.Ssid, _settings.Security.Value));
            }
            finally
            {
                await programmer.CommitNetworkConfig(ip, wifi);
                await Poll.Until(() => "127.0.0.1".Equals(App.Store["programmer.ip.address"]) && _settings.IpAddress == "127.0.0.1", "address restored");
            }
        }

        [Fact]
        public async Task BatteryWarning_IsShownBelowTheThresholdUntilConfirmed()
        {
            var warner = App.Resolve<IProgrammerBatteryWarner>();
            int popups = App.Popups.Count;
            // With Hold set, the warning waits for the test to answer it through Answer.SetResult;
            // Release in finally ends the hold.
            App.Popups.Hold = true;
            try
            {
                App.Simulator.Execute("battery 10");
                var warning = await App.Popups.WaitFor(StringResources.BatteryWarning_Title, popups);
                Assert.True(warner.IsWarningActive);
                warning.Answer.SetResult(true);
                await Poll.Until(() => !warner.IsWarningActive, "warning confirmed");
                // Confirming clears the active warning while the charge is still below the
                // threshold, and no second warning popup appears.
                Assert.True(warner.IsBelowThreshold);
                Assert.Single(App.Popups.Since(popups), popup => popup.Title == warning.Title);
            }
            finally
            {
                App.Popups.Release();
                // Raising the battery to 80 lifts it above the threshold, so later tests start
                // without a warning.
                App.Simulator.Execute("battery 80");
                await Poll.Until(() => !warner.IsBelowThreshold, "battery charged");
            }
        }
    }
}
