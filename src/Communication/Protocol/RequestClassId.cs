/*
 * Numbers the request classes contiguously from 0 for System to 4 for Multiswitch.
 */
namespace Brilavel.EsuControl.Core.Communication.Protocol
{
  public enum RequestClassId
  {
    System = 0,
    Ip = 1,
    Outlet = 2,
    OutletRemote = 3,
    Multiswitch = 4
  }
}
