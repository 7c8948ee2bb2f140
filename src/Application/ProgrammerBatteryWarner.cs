/*
 * Turns the followed programmer's battery charge and the battery-warning preference into two
 * notifying flags, IsBelowThreshold and IsWarningActive. Four things re-run Evaluate: a change of
 * programmer, a change of its charge, a change of the preference, and a change of the threshold.
 * Evaluate works out both flags from scratch each time. The only remembered state is the
 * confirmation flag, which ConfirmWarning sets and Evaluate or a programmer switch clears.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;

using Brilavel.CrossMvvm.Core.Common;
using Brilavel.EsuControl.Core.Domain;

namespace Brilavel.EsuControl.Core.Application
{
    /// <summary>
    /// Warns while the current programmer's charge is below the threshold, until the warning is
    /// confirmed. A confirmation lasts until the charge is back at or above the threshold or
    /// another programmer connects.
    /// </summary>
    public class ProgrammerBatteryWarner : CurrentProgrammerFollower, IProgrammerBatteryWarner
    {
        private readonly IAppPreferencesManager _appPreferencesManager;
        /// <summary>
        /// Percent; the default of 20 means a charge of 19 warns and a charge of 20 does not.
        /// </summary>
        private int _warningThreshold = 20;
        private bool _isBelowThreshold;
        private bool _isWarningActive;
        /// <summary>
        /// Set by ConfirmWarning. Cleared whenever the charge is not below the threshold and
        /// whenever another programmer is followed.
        /// </summary>
        private bool _isConfirmed;

        public ProgrammerBatteryWarner(IProgrammerProvider programmerProvider, IAppPreferencesManager appPreferencesManager)
            : base(programmerProvider)
        {
            if (appPreferencesManager == null)
            {
                throw new ArgumentNullException("appPreferencesManager");
            }

            _appPreferencesManager = appPreferencesManager;
            // A weak subscription, so the preferences manager does not keep this warner alive.
            WeakEventHandling.Subscribe(_appPreferencesManager, this, l => l.OnAppPreferencesChanged);
            // Must come last, after the preferences manager is set, because following starts at
            // once and Evaluate reads the BatteryWarning preference.
            StartFollowing();
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The charge in percent below which the warning applies.
        /// </summary>
        public int WarningThreshold
        {
            get
            {
                return _warningThreshold;
            }
            set
            {
                // Setting the same value neither notifies nor re-evaluates.
                if (_warningThreshold != value)
                {
                    _warningThreshold = value;
                    RaisePropertyChanged();
                    Evaluate();
                }
            }
        }

        public bool IsBelowThreshold
        {
            get
            {
                return _isBelowThreshold;
            }
            private set
            {
                if (_isBelowThreshold != value)
                {
                    _isBelowThreshold = value;
                    RaisePropertyChanged();
                }
            }
        }

        public bool IsWarningActive
        {
            get
            {
                return _isWarningActive;
            }
            private set
            {
                if (_isWarningActive != value)
                {
                    _isWarningActive = value;
                    RaisePropertyChanged();
                }
            }
        }

        public void ConfirmWarning()
        {
            // If the charge is not below the threshold at this moment, Evaluate clears the flag
            // again at once, so the confirmation has no lasting effect.
            _isConfirmed = true;
            Evaluate();
        }

        private void OnAppPreferencesChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "BatteryWarning")
            {
                Evaluate();
            }
        }

        protected override void OnProgrammerFollowed()
        {
            // A confirmation does not carry over to another programmer.
            _isConfirmed = false;
            Evaluate();
        }

        protected override void OnProgrammerChanged(IProgrammer programmer, string propertyName)
        {
            if (propertyName == "ChargeOfBattery")
            {
                Evaluate();
            }
        }

        private void Evaluate()
        {
            var programmer = Programmer;
            // With no programmer the charge counts as fine. For example, charge 15 with threshold
            // 20 gives true, and charge 20 gives false.
            bool isBelowThreshold = programmer != null && programmer.ChargeOfBattery < _warningThreshold;
            if (!isBelowThreshold)
            {
                // Re-arms the warning for the next time the charge falls below the threshold.
                _isConfirmed = false;
            }

            IsBelowThreshold = isBelowThreshold;
            // Example: charge 15, threshold 20, warning preference on and not confirmed gives an
            // active warning. After ConfirmWarning, the same readings give false.
            IsWarningActive = isBelowThreshold && _appPreferencesManager.BatteryWarning && !_isConfirmed;
        }

        /// <summary>
        /// CallerMemberName fills in the calling property's name, such as "IsWarningActive".
        /// </summary>
        private void RaisePropertyChanged([CallerMemberName] string propertyName = "")
        {
            var handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
