using System;

using Brilavel.EsuControl.Core.Domain;

namespace Brilavel.EsuControl.Core.Application
{
    /// <summary>
    /// Stores the current programmer's network config in the preferences whenever it is known,
    /// so the next search addresses the programmer where it now is.
    /// </summary>
    public class ProgrammerPreferencesSynchronization : CurrentProgrammerFollower
    {
        private readonly IAppPreferencesManager _appPreferencesManager;

        public ProgrammerPreferencesSynchronization(IProgrammerProvider programmerProvider, IAppPreferencesManager appPreferencesManager)
            : base(programmerProvider)
        {
            if (appPreferencesManager == null)
            {
                throw new ArgumentNullException("appPreferencesManager");
            }

            _appPreferencesManager = appPreferencesManager;
            StartFollowing();
        }

        protected override void OnProgrammerFollowed()
        {
            if (Programmer != null)
            {
                StoreNetworkConfig(Programmer);
            }
        }

        protected override void OnProgrammerChanged(IProgrammer programmer, string propertyName)
        {
            if (propertyName == "IpConfig" || propertyName == "WifiConfig")
            {
                StoreNetworkConfig(programmer);
            }
        }

        private void StoreNetworkConfig(IProgrammer programmer)
        {
            // Both configs stay null until the programmer's first network read succeeds.
            var ipConfig = programmer.IpConfig;
            var wifiConfig = programmer.WifiConfig;
            if (ipConfig != null && wifiConfig != null)
            {
                _appPreferencesManager.NetworkConfig = new ProgrammerNetworkConfig(ipConfig, wifiConfig);
            }
        }
    }
}
