/*
 * Holds the single IP-class parameter id, IpWifiConfig, whose value is 1.
 */
namespace Brilavel.EsuControl.Core.Communication.Protocol
{
  public enum RequestParameterIpId
  {
    IpWifiConfig = 1
  }
}
