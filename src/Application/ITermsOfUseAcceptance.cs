/*
 * Holds a settable terms-of-use flag whose changes observers can follow through
 * INotifyPropertyChanged.
 */
using System.ComponentModel;

namespace Brilavel.EsuControl.Core.Application
{
  public interface ITermsOfUseAcceptance : INotifyPropertyChanged
  {
    bool TermsOfUseAccepted { get; set; }
  }
}
