/*
 * Runs outlet scenarios on the shared app through the OutletConfigurationViewModel page, changing
 * the simulator's outlet and its state. The scenarios cover reading the outlet details, editing
 * and programming the configuration, PIN assignment and validation, and a factory reset behind a
 * confirmation popup. Each test ends with App.ResetDevice so the next test in the collection finds
 * the usual outlet. Waits use Poll.Until because the page updates from the app's polling, not at
 * once.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Brilavel.EsuControl.Core;
using Brilavel.EsuControl.Core.ViewModel;
using Xunit;

namespace Brilavel.EsuControl.Tests
{
    /// <summary>Outlet details, configuration, PIN and factory reset.</summary>
    [Collection("App")]
    public class OutletTests : AppTests
    {
        /// <summary>
        /// The Unix epoch; the simulator's LastProgrammed is expected to equal it until the outlet
        /// is programmed.
        /// </summary>
        private static readonly DateTime Epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
        private readonly OutletConfigurationViewModel _page = AppFixture.ViewModel<OutletConfigurationViewModel>();

        public OutletTests(AppFixture app) : base(app)
        {
        }

        [Fact]
        public async Task Details_FollowUnplugAndPlug()
        {
            var sim = App.Simulator;
            // Unplugging first and setting the state before plugging in makes the new outlet
            // report that state from its first read.
            sim.Execute("outlet none");
            await Poll.Until(() => _page.Outlet == null, "outlet unplugged");
            sim.Status = OutletStatusFlags.ProgrammedAtLeastOnce;
            sim.LastProgrammed = new DateTime(2026, 3, 4, 5, 6, 7, DateTimeKind.Utc);
            sim.PinProtected = true;
            sim.Execute("outlet GalrerioRv700_10E");
            await Poll.Until(() => _page.Outlet != null, "outlet plugged");

            var outlet = _page.Outlet;
            Assert.Equal(OutletType.GalrerioRv700_10E, outlet.Type);
            // The product number, serial number and version are the values the simulator gives
            // this outlet type.
            Assert.Equal(5120014, outlet.ProductNumber);
            Assert.Equal(1234567801, outlet.SerialNumber);
            Assert.Equal("V1.2.03", outlet.Version);
            Assert.Equal(sim.LastProgrammed, outlet.LastProgrammed);
            Assert.Equal(OutletStatusFlags.ProgrammedAtLeastOnce, outlet.Status);
            Assert.True(outlet.PinCodeProtected);
            await App.ResetDevice();
        }

        [Fact]
        public async Task Configuration_IsReadEditedAndProgrammed()
        {
            // The page starts with every user band on, and with legacy mode and the service LED
            // off.
            Assert.All(_page.UserBands, band => Assert.True(band.On));
            Assert.False(_page.LegacyMode || _page.ServiceLed);
            _page.BlockAllButtonPressed();
            // Modified marks a band whose switch differs from the outlet's value, so switching
            // back clears it.
            Assert.All(_page.UserBands, band => Assert.True(!band.On && band.Modified));
            _page.UnblockAllButtonPressed();
            Assert.All(_page.UserBands, band => Assert.True(band.On && !band.Modified));
            _page.BlockAllButtonPressed();
            _page.UserBands[0].On = true;
            // Bands 0 and 2 on give the mask 0b101: bit 0 is worth 1, bit 2 is worth 4, 1 + 4 = 5.
            _page.UserBands[2].On = true;
            _page.LegacyMode = true;
            _page.ServiceLed = true;

            // One second of margin before the button press, so the new timestamp counts as later.
            var start = DateTime.UtcNow.AddSeconds(-1);
            _page.ProgramButtonPressed();
            await Poll.Until(() => _page.Outlet.LastProgrammed > start, "outlet programmed");
            var sim = App.Simulator;
            Assert.Equal((0b101, OutletMode.Legacy, true), (sim.UserBandSettings, sim.Mode, sim.ServiceLed));
            Assert.Equal(sim.LastProgrammed, _page.Outlet.LastProgrammed);
            // After programming the page's bands match the outlet, so none is marked as modified.
            Assert.All(_page.UserBands, band => Assert.False(band.Modified));
            await App.ResetDevice();
        }

        [Fact]
        public async Task Pin_IsAssigned_ThenAskedBeforeProgramming_WrongPinIsReported()
        {
            _page.AssignPinButtonPressed();
            var assignment = (PinAssignmentViewModel)_page.PinAssignmentDialogViewModel;
            assignment.EnteredPin = "4321";
            assignment.AssignPinButtonPressed();
            await Poll.Until(() => _page.PinAssignmentDialogViewModel == null && _page.Outlet.PinCodeProtected, "PIN assigned");
            // The entered string reaches the simulator as the number 4321.
            Assert.Equal(4321, App.Simulator.Pin);

            // With a PIN on the outlet, programming first opens a validation dialog.
            _page.ProgramButtonPressed();
            var validation = (PinValidationViewModel)_page.PinValidationDialogViewModel;
            int invalid = 0;
            validation.PinInvalid += () => invalid++;
            // Entering the PIN starts the check with no button press.
            validation.EnteredPin = "1111";
            await Poll.Until(() => invalid == 1, "wrong PIN reported");
            // A wrong PIN keeps the same dialog open and the outlet unprogrammed, still at the
            // epoch.
            Assert.Same(validation, _page.PinValidationDialogViewModel);
            Assert.Equal(Epoch, App.Simulator.LastProgrammed);

            validation.EnteredPin = "4321";
            await Poll.Until(() => _page.PinValidationDialogViewModel == null && App.Simulator.LastProgrammed > Epoch, "programmed with the PIN");
            await App.ResetDevice();
        }

        [Fact]
        public async Task FactoryReset_OnlyAfterConfirmation()
        {
            // Counts taken before the steps, so later entries show only what these steps caused.
            int requests = App.Requests.Count, popups = App.Popups.Count;
            // The first attempt declines the confirmation popup.
            App.Popups.Accept = false;
            _page.FactoryResetButtonPressed();
            await App.Popups.WaitFor(StringResources.OutletDetailView_FactoryResetConfirmation_Title, popups);
            App.Popups.Accept = true;
            _page.FactoryResetButtonPressed();
            await App.Popups.WaitFor(StringResources.OutletDetailView_FactoryResetSuccess_Title, popups);

            // Exactly one reset write since the mark shows the declined attempt sent nothing to
            // the outlet.
            Assert.Single(App.Requests.Since(requests), line => line.Contains("ResetToDefaults write -> OK"));
            Assert.True(App.Simulator.Status.HasFlag(OutletStatusFlags.ResettedAtLeastOnce));
            await App.ResetDevice();
        }
    }
}
