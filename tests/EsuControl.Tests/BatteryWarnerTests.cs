/*
 * Checks ProgrammerBatteryWarner against a fake programmer whose battery charge can be changed.
 * The test class is the IProgrammerProvider, so it can swap or clear the current programmer and
 * raise the matching PropertyChanged. A warning is active only when the charge is strictly below
 * the threshold (default 20), the BatteryWarning preference is on, and the warning has not been
 * confirmed. A confirmation holds until the charge reaches the threshold again or another
 * programmer becomes current.
 */
using System.ComponentModel;
using System.Threading.Tasks;
using Brilavel.EsuControl.Core;
using Brilavel.EsuControl.Core.Application;
using Brilavel.EsuControl.Core.Domain;
using Xunit;

namespace Brilavel.EsuControl.Tests
{
    public class BatteryWarnerTests : IProgrammerProvider
    {
        private readonly AppPreferencesManager _preferences = new AppPreferencesManager(new MemoryPreferences());
        /// <summary>
        /// A charge of 10 is below the default threshold of 20, so every test starts with the
        /// warning active.
        /// </summary>
        private readonly FakeProgrammer _programmer = new FakeProgrammer { ChargeOfBattery = 10 };
        private readonly ProgrammerBatteryWarner _warner;
        private IProgrammer _current;

        public BatteryWarnerTests()
        {
            // The programmer is set before the warner is built, so the warner sees it from its
            // constructor on.
            _current = _programmer;
            _warner = new ProgrammerBatteryWarner(this, _preferences);
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public IProgrammer CurrentProgrammer
        {
            get => _current;
            // The warner can only notice a swap through this event named "CurrentProgrammer".
            set { _current = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("CurrentProgrammer")); }
        }

        [Fact]
        public void WarningIsActiveOnlyBelowTheThreshold()
        {
            Assert.Equal(20, _warner.WarningThreshold);
            Assert.True(_warner.IsWarningActive);

            _programmer.ChargeOfBattery = 20;
            // A charge equal to the threshold is not below it: 20 < 20 is false.
            Assert.False(_warner.IsBelowThreshold);
            Assert.False(_warner.IsWarningActive);

            // Raising the threshold to 21 makes the same charge of 20 count as below.
            _warner.WarningThreshold = 21;
            Assert.True(_warner.IsWarningActive);

            // With no programmer there is no charge, so nothing counts as below the threshold.
            CurrentProgrammer = null;
            Assert.False(_warner.IsBelowThreshold);
        }

        [Fact]
        public void WarningNeedsTheBatteryWarningPreference()
        {
            _preferences.BatteryWarning = false;
            // The charge is still below the threshold, but the preference alone suppresses the
            // warning.
            Assert.True(_warner.IsBelowThreshold);
            Assert.False(_warner.IsWarningActive);

            _preferences.BatteryWarning = true;
            Assert.True(_warner.IsWarningActive);
        }

        [Fact]
        public void ConfirmationLastsUntilTheChargeRecovers()
        {
            _warner.ConfirmWarning();
            Assert.False(_warner.IsWarningActive);
            // Dropping further, from 10 to 19 and still below 20, does not end the confirmation.
            _programmer.ChargeOfBattery = 19;
            Assert.False(_warner.IsWarningActive);

            _programmer.ChargeOfBattery = 20;
            // Reaching 20 cleared the confirmation, so falling to 19 again warns anew.
            _programmer.ChargeOfBattery = 19;
            Assert.True(_warner.IsWarningActive);
        }

        [Fact]
        public void ConfirmationEndsWhenAnotherProgrammerConnects()
        {
            _warner.ConfirmWarning();

            // A new programmer with a low charge warns even though the previous one was confirmed.
            CurrentProgrammer = new FakeProgrammer { ChargeOfBattery = 10 };
            Assert.True(_warner.IsWarningActive);
        }

        /// <summary>
        /// Only ChargeOfBattery raises PropertyChanged. All other members are fixed values or
        /// completed tasks the warner does not need.
        /// </summary>
        private class FakeProgrammer : IProgrammer
        {
            private int _charge;

            public event PropertyChangedEventHandler PropertyChanged;

            public int ChargeOfBattery
            {
                get => _charge;
                set { _charge = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("ChargeOfBattery")); }
            }

            public ProgrammerType ProgrammerType => ProgrammerType.Swp50;
            public string SerialNumber => "12345678";
            public string SoftwareVersion => "";
            public string HardwareVersion => "";
            public bool IsBatteryCharging => false;
            public bool IntelligentPowerSavingEnabled => false;
            public ProgrammerIpConfig IpConfig => null;
            public ProgrammerWifiConfig WifiConfig => null;
            public Task CommitSystemConfig(ProgrammerSystemConfig systemConfig) => Task.CompletedTask;
            public Task CommitNetworkConfig(ProgrammerIpConfig ipConfig, ProgrammerWifiConfig wifiConfig) => Task.CompletedTask;
        }
    }
}
