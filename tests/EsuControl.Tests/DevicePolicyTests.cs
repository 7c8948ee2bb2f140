/*
 * Checks which programmer and outlet types each device policy accepts. BrilavelDevicePolicy takes
 * Swp50 programmers and Brilavel outlets. GalrerioDevicePolicy takes Rvp700 programmers and
 * Galrerio outlets. Unknown, None and raw numbers cast to the enums are refused by the policies
 * tried with them.
 */
using Brilavel.EsuControl.Core;
using Brilavel.EsuControl.Core.Application;
using Xunit;

namespace Brilavel.EsuControl.Tests
{
    public class DevicePolicyTests
    {
        /// <summary>
        /// The flag picks the policy, so each data row names the policy, the type and the expected
        /// answer.
        /// </summary>
        private static IDevicePolicy Policy(bool brilavel) => brilavel ? new BrilavelDevicePolicy() : new GalrerioDevicePolicy();

        [Theory]
        [InlineData(true, ProgrammerType.Unknown, false)]
        [InlineData(true, ProgrammerType.Swp50, true)]
        [InlineData(true, ProgrammerType.Rvp700, false)]
        [InlineData(false, ProgrammerType.Swp50, false)]
        [InlineData(false, ProgrammerType.Rvp700, true)]
        [InlineData(false, (ProgrammerType)3, false)]
        public void ProgrammerTypeBounds(bool brilavel, ProgrammerType type, bool allowed)
        {
            Assert.Equal(allowed, Policy(brilavel).IsProgrammerTypeAllowed(type));
        }

        /// <summary>
        /// Both Brilavel outlet types are accepted by their own policy, but the Brilavel 57 is
        /// refused by the Galrerio policy, so acceptance depends on the policy, not only on the
        /// type.
        /// </summary>
        [Theory]
        [InlineData(true, OutletType.None, false)]
        [InlineData(true, OutletType.BrilavelEsu51, true)]
        [InlineData(true, OutletType.BrilavelEsu57, true)]
        [InlineData(true, OutletType.GalrerioRv700_8E, false)]
        [InlineData(false, OutletType.BrilavelEsu57, false)]
        [InlineData(false, OutletType.GalrerioRv700_8E, true)]
        [InlineData(false, OutletType.GalrerioRv700_17E, true)]
        [InlineData(false, (OutletType)11, false)]
        public void OutletTypeBounds(bool brilavel, OutletType type, bool allowed)
        {
            Assert.Equal(allowed, Policy(brilavel).IsOutletTypeAllowed(type));
        }
    }
}
