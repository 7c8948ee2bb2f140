/*
 * Lets the user edit the current outlet's configuration and send it back. The edited state is held
 * in 32 user-band models plus the legacy mode and service LED flags. LoadConfig fills it from the
 * outlet and BuildConfig packs it into an OutletConfig for programming. The view model follows the
 * provider's CurrentOutlet and the outlet's own Config changes, and each one reloads the edits.
 * Programming and PIN assignment go through a PIN validation dialog first when the outlet is PIN
 * protected. Each open dialog is exposed as a property that stays non-null until the dialog's
 * CloseView handler clears it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading.Tasks;

using Brilavel.CrossMvvm.Core.Common;
using Brilavel.CrossMvvm.Core.ViewModel;
using Brilavel.EsuControl.Core.Application;
using Brilavel.EsuControl.Core.Domain;

namespace Brilavel.EsuControl.Core.ViewModel
{
    /// <summary>
    /// The outlet page: the current outlet's details and its editable configuration, programming,
    /// PIN assignment and factory reset.
    /// </summary>
    public class OutletConfigurationViewModel : ViewModelBase
    {
        /// <summary>
        /// One model per bit of the int user-band mask: band n maps to bit n-1, so band 32 uses the
        /// sign bit.
        /// </summary>
        private const int _userBandCount = 32;

        private readonly IOutletProvider _outletProvider;

        private IOutlet _outlet;
        /// <summary>
        /// These two flags hold the user's edits, not the outlet's state. They change through
        /// LoadConfig or the bindings, and reach the outlet only through BuildConfig.
        /// </summary>
        private bool _legacyMode;
        private bool _serviceLed;
        /// <summary>
        /// Each dialog field is non-null while its dialog is shown; only the CloseView handlers set
        /// the matching property back to null.
        /// </summary>
        private PinValidationViewModel _pinValidationDialogModel;
        private PinAssignmentViewModel _pinAssignmentDialogModel;

        public OutletConfigurationViewModel(IOutletProvider outletProvider)
        {
            if (outletProvider == null)
            {
                throw new ArgumentNullException("outletProvider");
            }

            _outletProvider = outletProvider;

            Title = StringResources.OutletView_Title;

            // Every band model reports its On changes to OnUserBandPropertyChanged, which keeps
            // its Modified flag against the outlet's setting.
            var userBands = new List<UserBandModel>();
            for (int userBand = 1; userBand <= _userBandCount; userBand++)
            {
                var model = new UserBandModel { UserBand = userBand };
                model.PropertyChanged += OnUserBandPropertyChanged;
                userBands.Add(model);
            }
            UserBands = userBands;

            BlockAllButtonPressed = OnBlockAllButtonPressed;
            UnblockAllButtonPressed = OnUnblockAllButtonPressed;
            ProgramButtonPressed = OnProgramButtonPressed;
            AssignPinButtonPressed = OnAssignPinButtonPressed;
            FactoryResetButtonPressed = OnFactoryResetButtonPressed;

            // The outlet present now is loaded before the subscription, so the first state does
            // not depend on a later provider event.
            ApplyOutlet(_outletProvider.CurrentOutlet);

            // Only CurrentOutlet changes act on this, through OnOutletProviderChanged.
            WeakEventHandling.Subscribe<OutletConfigurationViewModel>(_outletProvider, this, l => l.OnOutletProviderChanged);
        }

        /// <summary>
        /// The current outlet; null while none is connected.
        /// </summary>
        public IOutlet Outlet
        {
            get
            {
                return _outlet;
            }
            private set
            {
                // Raises Outlet only when the reference changes; ApplyOutlet still reloads the
                // config for the same outlet.
                if (_outlet != value)
                {
                    _outlet = value;
                    RaisePropertyChanged("Outlet");
                }
            }
        }

        public IList<UserBandModel> UserBands
        {
            get;
        }

        public bool LegacyMode
        {
            get
            {
                return _legacyMode;
            }
            set
            {
                if (_legacyMode != value)
                {
                    _legacyMode = value;
                    RaisePropertyChanged("LegacyMode");
                }
            }
        }

        public bool ServiceLed
        {
            get
            {
                return _serviceLed;
            }
            set
            {
                if (_serviceLed != value)
                {
                    _serviceLed = value;
                    RaisePropertyChanged("ServiceLed");
                }
            }
        }

        public IViewModel PinValidationDialogViewModel
        {
            get
            {
                return _pinValidationDialogModel;
            }
            set
            {
                if (_pinValidationDialogModel != value)
                {
                    // The cast makes assigning any other IViewModel type throw
                    // InvalidCastException; null passes and is what CloseView sets.
                    _pinValidationDialogModel = (PinValidationViewModel)value;
                    RaisePropertyChanged("PinValidationDialogViewModel");
                }
            }
        }

        public IViewModel PinAssignmentDialogViewModel
        {
            get
            {
                return _pinAssignmentDialogModel;
            }
            set
            {
                if (_pinAssignmentDialogModel != value)
                {
                    _pinAssignmentDialogModel = (PinAssignmentViewModel)value;
                    RaisePropertyChanged("PinAssignmentDialogViewModel");
                }
            }
        }

        public Action BlockAllButtonPressed { get; }
        public Action UnblockAllButtonPressed { get; }
        public Action ProgramButtonPressed { get; }
        public Action AssignPinButtonPressed { get; }
        public Action FactoryResetButtonPressed { get; }

        /// <summary>
        /// Runs for the initial outlet and on each CurrentOutlet change. The handler must leave the
        /// old outlet before _outlet is replaced, or a Config change on the old outlet would reload
        /// the edits from the new one.
        /// </summary>
        private void ApplyOutlet(IOutlet outlet)
        {
            if (_outlet != null)
            {
                _outlet.PropertyChanged -= OnOutletPropertyChanged;
            }

            // A dialog opened for the previous outlet has nothing left to act on.
            if (_pinValidationDialogModel != null)
            {
                _pinValidationDialogModel.Close();
            }
            if (_pinAssignmentDialogModel != null)
            {
                _pinAssignmentDialogModel.Close();
            }

            Outlet = outlet;

            if (_outlet != null)
            {
                _outlet.PropertyChanged += OnOutletPropertyChanged;
            }
            // Always reloads, so unprogrammed edits are lost whenever the provider reports
            // CurrentOutlet, even if the outlet is the same object.
            LoadConfig();
        }

        /// <summary>
        /// Replaces the edited values with the outlet's configuration; all off while it is unknown.
        /// </summary>
        private void LoadConfig()
        {
            var config = _outlet == null ? null : _outlet.Config;

            foreach (var model in UserBands)
            {
                // Setting On raises OnUserBandPropertyChanged, which sets Modified. Modified is
                // cleared afterwards anyway, and both agree here because On comes from the outlet.
                model.On = IsOnInOutlet(model.UserBand);
                model.Modified = false;
            }
            // With no config both flags read false, so BuildConfig would then produce OneCable
            // mode with the LED off.
            LegacyMode = config != null && config.Mode == OutletMode.Legacy;
            ServiceLed = config != null && config.ServiceLed;
        }

        private bool IsOnInOutlet(int userBand)
        {
            var config = _outlet == null ? null : _outlet.Config;
            // Band n tests bit n-1. With settings 5 (binary 101), bands 1 and 3 are on and band 2
            // is off; band 32 tests 1 << 31, the sign bit.
            return config != null && (config.UserBandSettings & (1 << (userBand - 1))) != 0;
        }

        private OutletConfig BuildConfig()
        {
            // The mask is rebuilt only from the edit models, not merged with the outlet's
            // settings. Bands 1 and 3 on give 1 | 4 = 5, and all 32 on give -1.
            int userBandSettings = 0;
            foreach (var model in UserBands)
            {
                if (model.On)
                {
                    userBandSettings |= 1 << (model.UserBand - 1);
                }
            }
            // Since LegacyMode is a bool, the mode sent is either Legacy or OneCable.
            return new OutletConfig(userBandSettings, LegacyMode ? OutletMode.Legacy : OutletMode.OneCable, ServiceLed);
        }

        /// <summary>
        /// Changes only the edits. Modified follows through OnUserBandPropertyChanged, and nothing
        /// reaches the outlet until it is programmed.
        /// </summary>
        private void OnBlockAllButtonPressed()
        {
            foreach (var model in UserBands)
            {
                model.On = false;
            }
        }

        private void OnUnblockAllButtonPressed()
        {
            foreach (var model in UserBands)
            {
                model.On = true;
            }
        }

        /// <summary>
        /// _outlet is read once, so a provider change during the awaits cannot redirect the config
        /// to another outlet.
        /// </summary>
        private async void OnProgramButtonPressed()
        {
            var outlet = _outlet;
            if (outlet == null)
            {
                return;
            }

            if (outlet.PinCodeProtected)
            {
                // CommitConfig runs only after a PIN passes CheckPinCode. If the check itself
                // fails, the programming error alert is shown.
                OpenPinValidationDialog(outlet, pin => CommitConfig(outlet, pin), ShowProgramError);
            }
            else
            {
                // -1 stands for "no PIN" on an unprotected outlet, as in OpenPinAssignmentDialog.
                await CommitConfig(outlet, -1);
            }
        }

        private async Task CommitConfig(IOutlet outlet, int pin)
        {
            try
            {
                // BuildConfig is read when the commit starts, so edits made while the PIN dialog
                // was open are included.
                await outlet.CommitConfig(BuildConfig(), pin);
            }
            catch (Exception)
            {
                // Every failure ends in the same programming error alert, and the exception itself
                // is dropped.
                await ShowProgramError();
            }
        }

        private Task ShowProgramError()
        {
            return ShowAlert(StringResources.OutletView_ProgrammError_Title, StringResources.OutletView_ProgrammError_Message, StringResources.OutletView_ProgrammError_AcceptButton);
        }

        private void OnAssignPinButtonPressed()
        {
            var outlet = _outlet;
            if (outlet == null)
            {
                return;
            }

            if (outlet.PinCodeProtected)
            {
                // The PIN that passed the check becomes the old PIN for SetPinCode. A completed
                // task is returned because opening the next dialog is synchronous.
                OpenPinValidationDialog(outlet, oldPin =>
                    {
                        OpenPinAssignmentDialog(outlet, oldPin);
                        return Task.CompletedTask;
                    },
                    () => ShowAlert(StringResources.PinAssignmentView_AssignmentError_Title, StringResources.PinAssignmentView_AssignmentError_Message, StringResources.PinAssignmentView_AssignmentError_AcceptButton));
            }
            else
            {
                OpenPinAssignmentDialog(outlet, -1);
            }
        }

        /// <summary>
        /// Asks for the outlet's PIN; a right PIN closes the dialog and goes on with pinValidated, a
        /// failed check closes it and goes on with checkFailed.
        /// </summary>
        private void OpenPinValidationDialog(IOutlet outlet, Func<int, Task> pinValidated, Func<Task> checkFailed)
        {
            var dialog = new PinValidationViewModel { Title = StringResources.PinValidationDialog_Title };
            // For a wrong PIN nothing is closed here and false goes back to the dialog.
            dialog.ValidatePin = async pin =>
                {
                    bool valid;
                    try
                    {
                        valid = await outlet.CheckPinCode(pin);
                    }
                    catch (Exception)
                    {
                        dialog.Close();
                        await checkFailed();
                        // Not a wrong PIN: the dialog is closed and raises no PinInvalid.
                        return true;
                    }

                    if (valid)
                    {
                        // The dialog is closed before continuing, so it does not stay open while a
                        // slow commit runs.
                        dialog.Close();
                        await pinValidated(pin);
                    }
                    // For a right PIN, true is returned only after pinValidated has finished, such
                    // as after the whole commit.
                    return valid;
                };
            // Clearing the property here is what takes the dialog away from the view.
            dialog.CloseView += () => { PinValidationDialogViewModel = null; };
            PinValidationDialogViewModel = dialog;
        }

        /// <summary>
        /// The old PIN is -1 for an outlet without PIN protection.
        /// </summary>
        private void OpenPinAssignmentDialog(IOutlet outlet, int oldPin)
        {
            // An old PIN of -1 picks the assign title; any validated PIN picks the change title.
            var dialog = new PinAssignmentViewModel
                {
                    Title = oldPin < 0 ? StringResources.PinAssignmentDialog_AssignPinTitle : StringResources.PinAssignmentDialog_ChangePinTitle
                };
            // Failures are turned into false for the dialog instead of an alert here; success
            // returns true.
            dialog.AssignPin = async newPin =>
                {
                    try
                    {
                        await outlet.SetPinCode(newPin, oldPin);
                        return true;
                    }
                    catch (Exception)
                    {
                        return false;
                    }
                };
            dialog.CloseView += () => { PinAssignmentDialogViewModel = null; };
            PinAssignmentDialogViewModel = dialog;
        }

        private async void OnFactoryResetButtonPressed()
        {
            var outlet = _outlet;
            // Both are captured before the first await, so the reset goes to the outlet the user
            // confirmed.
            var popupService = PopupService;
            // Without a popup service there is no confirmation, and so no reset.
            if (outlet == null || popupService == null)
            {
                return;
            }

            bool accepted = await popupService.DisplayAlert(StringResources.OutletDetailView_FactoryResetConfirmation_Title,
                StringResources.OutletDetailView_FactoryResetConfirmation_Message,
                StringResources.OutletDetailView_FactoryResetConfirmation_AcceptButton,
                StringResources.OutletDetailView_FactoryResetConfirmation_DeclineButton);
            if (!accepted)
            {
                return;
            }

            try
            {
                await outlet.ResetToFactoryDefaults();
            }
            catch (Exception)
            {
                await popupService.DisplayAlert(StringResources.OutletDetailView_FactoryResetError_Title,
                    StringResources.OutletDetailView_FactoryResetError_Message, StringResources.OutletDetailView_FactoryResetError_AcceptButton, null);
                // Leaving here skips the success alert.
                return;
            }

            await popupService.DisplayAlert(StringResources.OutletDetailView_FactoryResetSuccess_Title,
                StringResources.OutletDetailView_FactoryResetSuccess_Message, StringResources.OutletDetailView_FactoryResetSuccess_AcceptButton, null);
        }

        /// <summary>
        /// Does nothing without a popup service, whereas the factory reset refuses to run without
        /// one.
        /// </summary>
        private async Task ShowAlert(string title, string message, string accept)
        {
            var popupService = PopupService;
            if (popupService != null)
            {
                await popupService.DisplayAlert(title, message, accept, null);
            }
        }

        /// <summary>
        /// For example, band 3 switched on while bit 2 of the outlet's settings is 0 becomes
        /// Modified, and switching it back off clears Modified.
        /// </summary>
        private void OnUserBandPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "On")
            {
                var model = (UserBandModel)sender;
                model.Modified = model.On != IsOnInOutlet(model.UserBand);
            }
        }

        /// <summary>
        /// Other provider property changes are ignored.
        /// </summary>
        private void OnOutletProviderChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "CurrentOutlet")
            {
                ApplyOutlet(_outletProvider.CurrentOutlet);
            }
        }

        private void OnOutletPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // A new Config from the outlet replaces every edit, including ones not yet programmed.
            if (e.PropertyName == "Config")
            {
                LoadConfig();
            }
        }
    }
}
