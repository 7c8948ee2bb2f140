using Brilavel.EsuControl.Core;
using Brilavel.EsuControl.Core.ViewModel;
using Xunit;

namespace Brilavel.EsuControl.Tests
{
    public class EnumBindingProxyTests
    {
        /// <summary>
        /// The converter is ToString, so the display strings equal the enum member names.
        /// </summary>
        private readonly EnumBindingProxy<OutletMode> _proxy = new EnumBindingProxy<OutletMode>(m => m.ToString());

        [Fact]
        public void IndexAndValueFollowEachOther()
        {
            // Items follow the enum's declaration order, and a new proxy holds the first member.
            Assert.Equal(new[] { "Unknown", "OneCable", "Legacy", "Disconnected" }, _proxy.EnumStringItems);
            Assert.Equal(OutletMode.Unknown, _proxy.Value);

            // Index and value are two views of one selection: index 2 is the third name, Legacy.
            _proxy.SelectedIndex = 2;
            Assert.Equal(OutletMode.Legacy, _proxy.Value);

            _proxy.Value = OutletMode.Disconnected;
            Assert.Equal(3, _proxy.SelectedIndex);
        }

        [Fact]
        public void IndexOutOfRangeKeepsTheValue()
        {
            _proxy.Value = OutletMode.Legacy;

            _proxy.SelectedIndex = -1;
            Assert.Equal(OutletMode.Legacy, _proxy.Value);
            // With four items the valid indexes are 0 to 3, so both -1 and 4 are ignored.
            _proxy.SelectedIndex = 4;
            Assert.Equal(OutletMode.Legacy, _proxy.Value);

            // Setting the unchanged value brings the index back.
            _proxy.Value = OutletMode.Legacy;
            Assert.Equal(2, _proxy.SelectedIndex);
        }
    }
}
