/*
 * Declares a single call that opens a PDF given by its path string.
 */
namespace Brilavel.EsuControl.Core.ViewModel
{
  public interface IPdfViewer
  {
    void Open(string path);
  }
}
