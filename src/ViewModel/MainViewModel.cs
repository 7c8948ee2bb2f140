/*
 * Hosts the app's master/detail shell, with the menu as master and the current navigation item's
 * view model as detail, and swaps the detail when navigation changes. It also drives a popup
 * sequence: the terms-of-use notice, then either the programmer search dialog while no programmer
 * is present, or else the battery warning. The sequence runs when the view first appears and again
 * whenever the current programmer or the battery warning state changes. RunPopups allows at most
 * one pass at a time.
 */
using System;
using System.ComponentModel;
using System.Threading.Tasks;

using Brilavel.CrossMvvm.Core.Common;
using Brilavel.CrossMvvm.Core.ViewModel;
using Brilavel.EsuControl.Core.Application;

namespace Brilavel.EsuControl.Core.ViewModel
{
    public class MainViewModel : ViewModelBase
    {
        private IViewModel _masterViewModel;
        private IViewModel _detailViewModel;

        private readonly IAppNavigation _appNavigation;
        private readonly IProgrammerProvider _programmerProvider;
        private readonly IProgrammerBatteryWarner _batteryWarner;
        private readonly ITermsOfUseAcceptance _termsOfUseAcceptance;

        /// <summary>
        /// Set true only at the end of the constructor, so the first OnViewWillAppear after
        /// construction runs the popup pass once.
        /// </summary>
        private bool _firstTimeVisible = false;
        /// <summary>
        /// Non-null while a CheckForPopups pass is running.
        /// </summary>
        private Task _popupTask = null;
        /// <summary>
        /// Typed field behind SearchDialogViewModel, used to call Close on the open dialog.
        /// </summary>
        private SearchProgrammerViewModel _searchDialogModel;

        public MainViewModel(IAppNavigation appNavigation, IProgrammerProvider programmerProvider, IProgrammerBatteryWarner batteryWarner, ITermsOfUseAcceptance termsOfUseAcceptance)
        {
            if (appNavigation == null)
            {
                throw new ArgumentNullException("appNavigation");
            }
            if (programmerProvider == null)
            {
                throw new ArgumentNullException("programmerProvider");
            }
            if (batteryWarner == null)
            {
                throw new ArgumentNullException("batteryWarner");
            }
            if (termsOfUseAcceptance == null)
            {
                throw new ArgumentNullException("termsOfUseAcceptance");
            }

            _appNavigation = appNavigation;
            _programmerProvider = programmerProvider;
            _batteryWarner = batteryWarner;
            _termsOfUseAcceptance = termsOfUseAcceptance;

            // Initialize UI
            Title = StringResources.App_Company + " " + StringResources.App_Name;
            ApplyMasterViewModel(typeof(MenuViewModel));
            // ApplyDetailViewModel ignores a null type and leaves the detail unset.
            ApplyDetailViewModel(_appNavigation.CurrentNavigationItem.ViewModelType);

            // Listen to changes
            WeakEventHandling.Subscribe<MainViewModel>(_appNavigation, this, l => l.OnAppNavigationChange);
            WeakEventHandling.Subscribe<MainViewModel>(_programmerProvider, this, l => l.OnProgrammerProviderChanged);
            WeakEventHandling.Subscribe<MainViewModel>(_batteryWarner, this, l => l.OnBatteryWarnerChanged);
            _firstTimeVisible = true;
        }

        public IViewModel MasterViewModel
        {
            get
            {
                return _masterViewModel;
            }
            set
            {
                if (_masterViewModel != value)
                {
                    _masterViewModel = value;
                    RaisePropertyChanged("MasterViewModel");
                }
            }
        }

        public IViewModel DetailViewModel
        {
            get
            {
                return _detailViewModel;
            }
            set
            {
                if (_detailViewModel != value)
                {
                    _detailViewModel = value;
                    RaisePropertyChanged("DetailViewModel");
                }
            }
        }

        public IViewModel SearchDialogViewModel
        {
            get
            {
                return _searchDialogModel;
            }
            set
            {
                if (_searchDialogModel != value)
                {
                    // Because of the cast, only null or a SearchProgrammerViewModel can be
                    // assigned; any other IViewModel type throws InvalidCastException.
                    _searchDialogModel = (SearchProgrammerViewModel)value;
                    RaisePropertyChanged("SearchDialogViewModel");
                }
            }
        }

        public override void OnViewWillAppear()
        {
            base.OnViewWillAppear();

            if (_firstTimeVisible)
            {
                _firstTimeVisible = false;
                RunPopups();
            }
        }

        private void ApplyMasterViewModel(Type viewModelType)
        {
            if (viewModelType != null)
            {
                MasterViewModel = ViewModelCache.GetOrCreate(viewModelType);
            }
        }

        private void ApplyDetailViewModel(Type viewModelType)
        {
            if (viewModelType != null)
            {
                DetailViewModel = ViewModelCache.GetOrCreate(viewModelType);
            }
        }

        /// <summary>
        /// Callers do not wait on this method. A call that arrives while a pass is running returns
        /// without starting another, so calls are not queued; the running pass reads the provider
        /// and warner only when it reaches those checks.
        /// </summary>
        private async void RunPopups()
        {
            // Serialize access by using a Task
            if (_popupTask == null)
            {
                _popupTask = CheckForPopups();
                await _popupTask;
                _popupTask = null;
            }
        }

        private async Task CheckForPopups()
        {
            var popupService = PopupService;

            // Without a popup service both alerts are skipped and the terms stay unaccepted, so
            // the notice is offered again on the next pass.
            if (!_termsOfUseAcceptance.TermsOfUseAccepted && popupService != null)
            {
                await popupService.DisplayAlert(StringResources.LegalNoticeDialog_Title, StringResources.LegalNoticeDialog_Message, StringResources.LegalNoticeDialog_Accept, null);
                // The terms are marked accepted only after the alert is dismissed;
                // SuspendResumeMonitor waits on this flag before raising Starting.
                _termsOfUseAcceptance.TermsOfUseAccepted = true;
            }

            if (_programmerProvider.CurrentProgrammer == null)
            {
                // Only one search dialog is kept open: a pass while one is open does nothing here,
                // and the CloseView handler clears the property so a later pass can open a new
                // dialog.
                if (SearchDialogViewModel == null)
                {
                    SearchProgrammerViewModel viewModel = ViewModelFactory.Create<SearchProgrammerViewModel>();
                    viewModel.CloseView += () => { SearchDialogViewModel = null; };
                    SearchDialogViewModel = viewModel;
                }
            }
            else
            {
                // A programmer became available while the search dialog was open, so the dialog is
                // closed and the property cleared before the battery check.
                if (_searchDialogModel != null)
                {
                    _searchDialogModel.Close();
                    SearchDialogViewModel = null;

                    await Task.Delay(4000); // leave a bit time to establish the communication before showing the battery warning dialog
                }

                if (_batteryWarner.IsWarningActive && popupService != null)
                {
                    await popupService.DisplayAlert(StringResources.BatteryWarning_Title, string.Format(StringResources.BatteryWarning_Message, _batteryWarner.WarningThreshold), StringResources.BatteryWarning_AcceptButton, null);
                    // The warning is confirmed only after the user dismisses the alert.
                    _batteryWarner.ConfirmWarning();
                }
            }
        }

        private void OnAppNavigationChange(object sender, PropertyChangedEventArgs e)
        {
            // Only changes to the current view model type swap the detail; other navigation
            // property changes are ignored.
            if (e.PropertyName == "CurrentViewModelType")
            {
                ApplyDetailViewModel(_appNavigation.CurrentViewModelType);
            }
        }

        private void OnProgrammerProviderChanged(object sender, PropertyChangedEventArgs e)
        {
            if ("CurrentProgrammer" == e.PropertyName)
            {
                // Connecting a programmer re-runs the pass, which closes any open search dialog
                // and may show the battery warning.
                RunPopups();
            }
        }

        private void OnBatteryWarnerChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "IsWarningActive")
            {
                // A change in the warning state re-runs the pass, so a newly active warning is
                // shown once a programmer is present.
                RunPopups();
            }
        }
    }
}
