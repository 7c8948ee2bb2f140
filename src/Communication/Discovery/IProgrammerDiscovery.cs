/*
 * Declares a cancellable asynchronous lookup of a programmer URI string, with an optional timeout
 * that defaults to 0.
 */
using System.Threading;
using System.Threading.Tasks;

namespace Brilavel.EsuControl.Core.Communication.Discovery
{
  public interface IProgrammerDiscovery
  {
    Task<string> DiscoverProgrammerUriAsync(CancellationToken cancellationToken, int timeout = 0);
  }
}
