using System;

using Brilavel.CrossMvvm.Core.ViewModel;
using Brilavel.EsuControl.Core.Application;

namespace Brilavel.EsuControl.Core.ViewModel
{
    public class AboutViewModel : ViewModelBase
    {
        public AboutViewModel(IVersionProvider versionProvider)
        {
            if (versionProvider == null)
            {
                throw new ArgumentNullException("versionProvider");
            }

            Title = StringResources.App_Company + " " + StringResources.App_Name;
            // The provider's version is passed as the only argument to the resource format string.
            Version = string.Format(StringResources.AboutView_Version, versionProvider.GetVersion());
            Copyright = StringResources.App_Copyright;
        }

        public string Version
        {
            get;
        }

        public string Copyright
        {
            get;
        }
    }
}
