/*
 * Declares observable holders whose CurrentOutlet or CurrentProgrammer can change, with
 * PropertyChanged announcing the switch.
 */
namespace Brilavel.EsuControl.Core.Application
{
    using Domain;
    using System.ComponentModel;

    public interface IOutletProvider : INotifyPropertyChanged
    {
        IOutlet CurrentOutlet { get; }
    }

    public interface IProgrammerProvider : INotifyPropertyChanged
    {
        IProgrammer CurrentProgrammer { get; }
    }
}
