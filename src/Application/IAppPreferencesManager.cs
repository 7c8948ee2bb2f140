/*
 * Declares observable app settings: accepted terms version, connection kind, Uart string, battery
 * warning toggle and network configuration with a default, plus a method listing programmer URI
 * strings.
 */
namespace Brilavel.EsuControl.Core.Application
{
    using System.Collections.Generic;
    using System.ComponentModel;

    public interface IAppPreferencesManager : INotifyPropertyChanged
    {
        int TermsOfUseVersionAccepted { get; set; }

        AppConnectionType ConnectionType { get; set; }
        string Uart { get; set; }
        bool BatteryWarning { get; set; }

        ProgrammerNetworkConfig NetworkConfig { get; set; }
        ProgrammerNetworkConfig DefaultNetworkConfig { get; }

        IList<string> GenerateProgrammerUriList();
    }
}
