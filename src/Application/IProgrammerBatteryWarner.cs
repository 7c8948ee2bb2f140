/*
 * Tracks programmer battery against a settable threshold, exposing observable below-threshold and
 * active-warning states and a way to confirm the warning.
 */
namespace Brilavel.EsuControl.Core.Application
{
    using System.ComponentModel;

    public interface IProgrammerBatteryWarner : INotifyPropertyChanged
    {
        int WarningThreshold { get; set; }

        bool IsBelowThreshold { get; }
        bool IsWarningActive { get; }

        void ConfirmWarning();
    }
}
