/*
 * Supplies a version string and, separately, an integer build number on request.
 */
namespace Brilavel.EsuControl.Core.Application
{
  public interface IVersionProvider
  {
    string GetVersion();
    int GetBuildNumber();
  }
}
