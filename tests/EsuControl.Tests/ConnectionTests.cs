/*
 * Runs end-to-end connection scenarios against the shared app started by AppFixture, which is
 * reachable through a simulator. Transmitters logs each programmer URI opened and Requests logs
 * each request. Since(mark) returns only the entries after a count taken earlier. The "App"
 * collection shares one app, so each test puts preferences, simulator type and connection type
 * back before it ends. Otherwise later tests would start disconnected.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Brilavel.EsuControl.Core;
using Brilavel.EsuControl.Core.Application;
using Brilavel.EsuControl.Core.ViewModel;
using Xunit;

namespace Brilavel.EsuControl.Tests
{
    /// <summary>Start, finding the programmer over TCP and serial, suspend and resume.</summary>
    [Collection("App")]
    public class ConnectionTests : AppTests
    {
        /// <summary>
        /// The fixture is handed to AppTests, which exposes it as App.
        /// </summary>
        public ConnectionTests(AppFixture app) : base(app)
        {
        }

        [Fact]
        public void Start_AsksForTheTermsAndSearchesOnlyOnceAccepted()
        {
            // Both counters are expected at zero, and the first URI ever opened is the
            // simulator's, which is what the name claims: no search before the terms are accepted.
            Assert.Equal(0, App.ActivityWhenTermsShown);
            Assert.Equal(0, App.ActivityBeforeTermsAccepted);
            // The store holds the accepted terms version under the same key that
            // AppPreferencesManager uses.
            Assert.Equal(1, App.Store["app.termsOfUseVersionAccepted"]);
            Assert.Equal(AppFixture.SimulatorUri, App.Transmitters.Since(0).First());
        }

        [Fact]
        public async Task Tcp_RefusedProgrammerIsDropped_ConfiguredAddressThenDefaultIsSearched_DialogUntilFound()
        {
            var config = App.Preferences.NetworkConfig;
            // Only URIs opened after this count are examined.
            int mark = App.Transmitters.Count;
            try
            {
                // Nothing listens on 127.0.0.9, so the search goes on to the default address.
                App.Preferences.NetworkConfig = new ProgrammerNetworkConfig(new ProgrammerIpConfig(config.Ip.DhcpEnabled,
                    IpV4Address.Parse("127.0.0.9"), config.Ip.SubnetMask, config.Ip.Gateway), config.Wifi);
                // Switching the simulator to Swp50 makes the connected programmer one the app
                // drops, which brings up the search dialog.
                App.Simulator.ProgrammerType = ProgrammerType.Swp50;
                await Poll.Until(() => App.Main.SearchDialogViewModel != null, "search dialog");
                Assert.Null(App.Programmer);
                var dialog = (SearchProgrammerViewModel)App.Main.SearchDialogViewModel;
                int pageChanges = 0;
                dialog.PropertyChanged += (s, e) => pageChanges += e.PropertyName == "SelectedPage" ? 1 : 0;

                // The search walks the URI list, so the configured address must be tried directly
                // before the default.
                await Poll.Until(() => App.Transmitters.Since(mark).Contains("tcp://172.31.0.1:1234/"), "default address probed");
                var uris = App.Transmitters.Since(mark);
                Assert.Equal("tcp://127.0.0.9:1234/", uris[Array.IndexOf(uris, "tcp://172.31.0.1:1234/") - 1]);

                // Putting back the configuration and the Rvp700 type lets the search find the
                // simulator, which closes the dialog.
                App.Preferences.NetworkConfig = config;
                App.Simulator.ProgrammerType = ProgrammerType.Rvp700;
                await App.Settled();
                Assert.True(dialog.Closed);
                Assert.True(pageChanges > 0, "the dialog's pages advance while searching");
            }
            finally
            {
                // Runs even when an assertion fails, so the next test in the collection finds the
                // usual programmer.
                App.Preferences.NetworkConfig = config;
                App.Simulator.ProgrammerType = ProgrammerType.Rvp700;
            }
        }

        [Fact]
        public async Task Serial_ProgrammerIsFoundOnTheUartPreference()
        {
            const string Tty = "/tmp/ttyESU-test";
            var settings = AppFixture.ViewModel<SettingsViewModel>();
            string uart = settings.Uart;
            File.Delete(Tty); // a link left by a killed socat
            // socat makes a pseudo-terminal linked at Tty and forwards its traffic to TCP port
            // 1234 on the local host. A serial connection there therefore reaches the same
            // programmer as TCP.
            using var socat = Process.Start("socat", "pty,raw,echo=0,link=" + Tty + " tcp:127.0.0.1:1234");
            try
            {
                // The link appears only once socat is running, so the UART preference is set after
                // it exists.
                await Poll.Until(() => File.Exists(Tty), "socat's pty");
                int mark = App.Transmitters.Count;
                // The connection type is switched before the port, and the wait below requires
                // that the last URI opened is the serial one for Tty.
                settings.ConnectionType.Value = AppConnectionType.Uart;
                settings.Uart = Tty;
                await Poll.Until(() => App.Programmer != null && App.Transmitters.Since(mark).LastOrDefault() == "serial://" + Tty + "/", "programmer on " + Tty);
                // Both settings must have been stored under the keys that AppPreferencesManager
                // reads.
                Assert.Equal(AppConnectionType.Uart, App.Store["app.connectionType"]);
                Assert.Equal(Tty, App.Store["app.uart"]);
            }
            finally
            {
                // The Uart change comes while no programmer is current, so only the type change reconnects.
                settings.ConnectionType.Value = AppConnectionType.Tcp;
                settings.Uart = uart;
                await App.Settled();
                // socat may already have ended if the app closed the pty, so it is killed only
                // when still running.
                if (!socat.HasExited)
                    socat.Kill();
                File.Delete(Tty);
            }
        }

        [Fact]
        public async Task Suspend_StopsTraffic_Resume_PollsAgain_LostConnection_IsSearchedAgain()
        {
            App.Lifecycle.AppSuspending();
            await Task.Delay(500); // a poll under way may still end
            // Requests counted after the short delay are the baseline that must not grow while
            // suspended.
            int quiet = App.Requests.Count;
            await Task.Delay(2500); // more than two polling intervals
            // Any request during the suspension would raise the count, so equality shows polling
            // stopped.
            Assert.Equal(quiet, App.Requests.Count);
            App.Lifecycle.AppResuming();
            await Poll.Until(() => App.Requests.Count > quiet, "polling after resume");

            // Marks the URI log so the search after the lost connection can be told apart from
            // earlier ones.
            int mark = App.Transmitters.Count;
            App.Simulator.Stop();
            await Poll.Until(() => App.Programmer == null, "connection lost");
            App.Simulator.Start();
            await App.Settled();
            // The restarted simulator must be found again by a new search.
            Assert.Contains(AppFixture.SimulatorUri, App.Transmitters.Since(mark));
        }
    }
}
