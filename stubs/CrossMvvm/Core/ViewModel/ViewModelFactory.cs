// Stand-in for the maker's MVVM framework: only what the core calls.
using Autofac;

namespace Brilavel.CrossMvvm.Core.ViewModel
{
    /// <summary>
    /// A new view model instance on each call, resolved from the view-model scope.
    /// </summary>
    public static class ViewModelFactory
    {
        public static T Create<T>() where T : class, IViewModel
        {
            return ViewModelScope.Current.Resolve<T>();
        }
    }
}
