/*
 * Keeps a fixed list of four navigation entries and tracks which view-model type is current and
 * which entry is selected. Both NavigateTo overloads clear the old entry's Selected flag, update
 * CurrentNavigationItem and CurrentViewModelType, then resync every entry's Selected flag. Each of
 * those two properties raises PropertyChanged only when its value really changes. The constructor
 * navigates to the first entry, so the current item and type are set before any caller uses the
 * instance.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using Brilavel.EsuControl.Core.ViewModel;

namespace Brilavel.EsuControl.Core.Application
{
    public class AppNavigation : IAppNavigation
    {
        #region Fields

        /// <summary>
        /// Order matters: the constructor starts on index 0, the outlet configuration entry.
        /// </summary>
        private readonly List<AppNavigationItem> _items = new List<AppNavigationItem>(new[]
            {
                new AppNavigationItem
                    {
                        Title = StringResources.AppNavigation_OutletConfiguration,
                        Icon = "ic_outlet_black",
                        ViewModelType = typeof (OutletConfigurationViewModel)
                    },
                new AppNavigationItem
                    {
                        Title = StringResources.AppNavigation_Settings,
                        Icon = "ic_settings_black",
                        ViewModelType = typeof (SettingsViewModel)
                    },
                new AppNavigationItem
                    {
                        Title = StringResources.AppNavigation_Help,
                        Icon = "ic_help_black",
                        ViewModelType = typeof (HelpViewModel)
                    },
                new AppNavigationItem
                    {
                        Title = StringResources.AppNavigation_Legal,
                        Icon = "ic_security_black",
                        ViewModelType = typeof (LegalViewModel)
                    }
            });

        private AppNavigationItem _currentItem;
        private Type _currentViewModelType;

        #endregion         

        #region Constructors

        /// <summary>
        /// No handler can be attached yet during construction, so the change notifications raised
        /// here reach no one; listeners must read the current values after subscribing.
        /// </summary>
        public AppNavigation()
        {
            // Set first page as current
            NavigateTo(NavigationItems[0]);
        }

        #endregion

        #region Events

        public event PropertyChangedEventHandler PropertyChanged;

        #endregion

        #region Properties

        public IList<AppNavigationItem> NavigationItems { get { return _items; } }

        public AppNavigationItem CurrentNavigationItem
        {
            get { return _currentItem; }
            private set
            {
                // Reference comparison, so navigating again to the same entry instance raises no
                // event.
                if (!ReferenceEquals(_currentItem, value))
                {
                    _currentItem = value;
                    RaisePropertyChanged();
                }
            }
        }

        public Type CurrentViewModelType
        {
            get { return _currentViewModelType; }
            private set
            {
                // Navigating again to the same type raises no event, even if the matched entry
                // changes.
                if (_currentViewModelType != value)
                {
                    _currentViewModelType = value;
                    RaisePropertyChanged();
                }
            }
        }

        #endregion

        #region Public methods

        public void NavigateTo<TViewModel>()
            where TViewModel : class, CrossMvvm.Core.ViewModel.IViewModel
        {
            NavigateTo(typeof (TViewModel));
        }

        /// <summary>
        /// The entry is matched by exact Type equality, so a derived type finds no entry, and with
        /// duplicate types the first one wins. If nothing matches, CurrentNavigationItem becomes
        /// null and the loop below clears the Selected flag of every listed entry.
        /// </summary>
        public void NavigateTo(Type viewModelType)
        {
            if (viewModelType == null)
                throw new ArgumentNullException("viewModelType");

            // Mark current navigation item as not selected
            if (CurrentNavigationItem != null)
                CurrentNavigationItem.Selected = false;

            // Find given navigation item (can be null in case this item is not part of navigation)
            CurrentNavigationItem = NavigationItems.FirstOrDefault(item => item.ViewModelType == viewModelType);
            CurrentViewModelType = viewModelType;

            // Mark found navigation item as selected
            foreach (var item in NavigationItems)
                item.Selected = ReferenceEquals(item, CurrentNavigationItem);
        }

        /// <summary>
        /// The given item need not be one of NavigationItems; in that case it stays Selected while
        /// the loop clears the Selected flag of every listed entry.
        /// </summary>
        public void NavigateTo(AppNavigationItem navigationItem)
        {
            if (navigationItem == null)
                throw new ArgumentNullException("navigationItem");

            // Mark current navigation item as not selected
            if (CurrentNavigationItem != null)
                CurrentNavigationItem.Selected = false;

            CurrentNavigationItem = navigationItem;
            CurrentViewModelType = navigationItem.ViewModelType;
            CurrentNavigationItem.Selected = true;

            // Mark given navigation item as selected
            foreach (var item in NavigationItems)
                item.Selected = ReferenceEquals(item, CurrentNavigationItem);
        }

        #endregion

        #region Protected methods

        protected void RaisePropertyChanged([CallerMemberName] string propertyName = "")
        {
            // Copying the delegate to a local first means a handler removed between the null check
            // and the call cannot cause a null invocation.
            var handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion
    }
}
