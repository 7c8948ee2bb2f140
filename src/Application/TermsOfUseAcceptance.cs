using System;
using System.ComponentModel;

using Brilavel.CrossMvvm.Core.Common;

namespace Brilavel.EsuControl.Core.Application
{
    /// <summary>
    /// Keeps the acceptance of the terms of use as the accepted version in the preferences.
    /// </summary>
    public class TermsOfUseAcceptance : ITermsOfUseAcceptance
    {
        /// <summary>
        /// The version of the terms in force; an acceptance of an older version does not count.
        /// </summary>
        private const int _termsOfUseVersion = 1;

        private readonly IAppPreferencesManager _appPreferencesManager;

        public TermsOfUseAcceptance(IAppPreferencesManager appPreferencesManager)
        {
            if (appPreferencesManager == null)
            {
                throw new ArgumentNullException("appPreferencesManager");
            }

            _appPreferencesManager = appPreferencesManager;
            WeakEventHandling.Subscribe(_appPreferencesManager, this, l => l.OnAppPreferencesChanged);
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public bool TermsOfUseAccepted
        {
            get
            {
                return _appPreferencesManager.TermsOfUseVersionAccepted >= _termsOfUseVersion;
            }
            set
            {
                // The preferences manager raises the change that is forwarded below.
                _appPreferencesManager.TermsOfUseVersionAccepted = value ? _termsOfUseVersion : 0;
            }
        }

        private void OnAppPreferencesChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "TermsOfUseVersionAccepted")
            {
                var handler = PropertyChanged;
                if (handler != null)
                {
                    handler(this, new PropertyChangedEventArgs("TermsOfUseAccepted"));
                }
            }
        }
    }
}
