/*
 * Declares a single parameterless call for opening system settings, with no result returned.
 */
namespace Brilavel.EsuControl.Core.Application
{
  public interface IWifiManager
  {
    void OpenSystemSettings();
  }
}
