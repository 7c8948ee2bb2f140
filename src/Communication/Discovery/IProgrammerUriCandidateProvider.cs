/*
 * Follows the enumerator pattern, offering Current, MoveNext and Reset over candidate URI strings.
 */
namespace Brilavel.EsuControl.Core.Communication.Discovery
{
  public interface IProgrammerUriCandidateProvider
  {
    string Current { get; }
    bool MoveNext();
    void Reset();
  }
}
