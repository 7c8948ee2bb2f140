/*
 * Exposes the navigation's item list and a separate About item to the menu view, and forwards item
 * clicks to the navigation service.
 */
using System;
using System.Collections.Generic;

using Brilavel.CrossMvvm.Core.ViewModel;
using Brilavel.EsuControl.Core.Application;

namespace Brilavel.EsuControl.Core.ViewModel
{
    public class MenuViewModel : ViewModelBase
    {
        private readonly IAppNavigation _appNavigation;

        public MenuViewModel(IAppNavigation appNavigation)
        {
            _appNavigation = appNavigation;
            // Keeps the list the navigation returns; no items are added here.
            MenuItems = _appNavigation.NavigationItems;
            MenuItemClick = OnMenuItemClicked;
            // This item is not part of MenuItems; its ViewModelType points at AboutViewModel.
            AboutMenuItem = new AppNavigationItem { Title = StringResources.AppNavigation_About, Icon = "app_icon_outline", ViewModelType = typeof(AboutViewModel) };
        }

        public IList<AppNavigationItem> MenuItems
        {
            get;
        }

        public AppNavigationItem AboutMenuItem
        {
            get;
        }

        public Action<AppNavigationItem> MenuItemClick
        {
            get;
        }

        private void OnMenuItemClicked(AppNavigationItem navigationItem)
        {
            _appNavigation.NavigateTo(navigationItem);
        }
    }
}
