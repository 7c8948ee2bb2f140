/*
 * Checks how AppNavigation picks its current page. A new instance starts on the first menu item,
 * whose view model type is OutletConfigurationViewModel. Navigating by item, by generic type or by
 * Type then updates CurrentNavigationItem, CurrentViewModelType and every item's Selected flag
 * together. A page type with no menu entry leaves no item current. xUnit builds a new class
 * instance for each test, so each test starts from a fresh navigation.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brilavel.EsuControl.Core.Application;
using Brilavel.EsuControl.Core.ViewModel;
using Xunit;

namespace Brilavel.EsuControl.Tests
{
    public class AppNavigationTests
    {
        private readonly AppNavigation _navigation = new AppNavigation();

        /// <summary>
        /// Pairs each item's "is it the expected one" with its Selected flag, so exactly one item
        /// may be selected. Passing null demands that no item is selected.
        /// </summary>
        private void AssertOnlySelected(AppNavigationItem expected)
        {
            Assert.Equal(_navigation.NavigationItems.Select(i => ReferenceEquals(i, expected)), _navigation.NavigationItems.Select(i => i.Selected));
        }

        [Fact]
        public void StartPageIsTheFirstItem()
        {
            var first = _navigation.NavigationItems[0];

            Assert.Same(first, _navigation.CurrentNavigationItem);
            Assert.Equal(typeof(OutletConfigurationViewModel), _navigation.CurrentViewModelType);
            AssertOnlySelected(first);
        }

        [Fact]
        public void NavigatingToAnItemSelectsExactlyThatItem()
        {
            // Index 2 is expected to map to HelpViewModel and index 1 to SettingsViewModel, so
            // these tests pin the menu order.
            var help = _navigation.NavigationItems[2];
            _navigation.NavigateTo(help);

            Assert.Same(help, _navigation.CurrentNavigationItem);
            Assert.Equal(typeof(HelpViewModel), _navigation.CurrentViewModelType);
            AssertOnlySelected(help);
        }

        [Fact]
        public void NavigatingToAMenuPageTypeSelectsItsItem()
        {
            _navigation.NavigateTo<SettingsViewModel>();

            Assert.Same(_navigation.NavigationItems[1], _navigation.CurrentNavigationItem);
            AssertOnlySelected(_navigation.NavigationItems[1]);
        }

        [Fact]
        public void PageOutsideTheMenuSelectsNoItem()
        {
            _navigation.NavigateTo(typeof(AboutViewModel));

            Assert.Null(_navigation.CurrentNavigationItem);
            Assert.Equal(typeof(AboutViewModel), _navigation.CurrentViewModelType);
            AssertOnlySelected(null);
        }

        [Fact]
        public void ItemChangeIsRaisedBeforeTheTypeChangeAndOnlyOnAChange()
        {
            var raised = new List<Tuple<string, Type>>();
            // The handler records the view model type at the moment each event fires, which makes
            // the order of the two changes visible.
            _navigation.PropertyChanged += (s, e) => raised.Add(Tuple.Create(e.PropertyName, _navigation.CurrentViewModelType));

            _navigation.NavigateTo(typeof(AboutViewModel));
            // Navigating again to the page already shown must raise nothing, so only two events
            // are expected.
            _navigation.NavigateTo(typeof(AboutViewModel));

            // The first event still sees the old type, so CurrentNavigationItem must be raised
            // before CurrentViewModelType is assigned.
            Assert.Equal(new[]
            {
                Tuple.Create("CurrentNavigationItem", typeof(OutletConfigurationViewModel)),
                Tuple.Create("CurrentViewModelType", typeof(AboutViewModel))
            }, raised);
        }
    }
}
