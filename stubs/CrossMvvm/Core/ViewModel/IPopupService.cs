// Stand-in for the maker's MVVM framework: only what the core calls.
using System.Threading.Tasks;

namespace Brilavel.CrossMvvm.Core.ViewModel
{
    /// <summary>
    /// Shows a modal alert; the task answers true when the accept button was chosen. Cancel may be
    /// null for an alert with one button.
    /// </summary>
    public interface IPopupService
    {
        Task<bool> DisplayAlert(string title, string message, string accept, string cancel);
    }
}
