/*
 * Publishes a read-only list of available UART names, with change notification for observers.
 */
using System.Collections.Generic;
using System.ComponentModel;

namespace Brilavel.EsuControl.Core.Application
{
  public interface IUartMonitor : INotifyPropertyChanged
  {
    IList<string> UartsAvailable { get; }
  }
}
