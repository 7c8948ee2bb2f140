// Stand-in for the maker's MVVM framework: only what the core calls.
using System.ComponentModel;

namespace Brilavel.CrossMvvm.Core.ViewModel
{
    public interface IViewModel : INotifyPropertyChanged
    {
    }
}
