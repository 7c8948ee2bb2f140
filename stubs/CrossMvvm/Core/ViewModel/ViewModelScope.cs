// Stand-in for the maker's MVVM framework: only what the core calls.
using Autofac;

namespace Brilavel.CrossMvvm.Core.ViewModel
{
    /// <summary>
    /// The lifetime scope view models are resolved from; set through Brilavel.CrossMvvm.Autofac.Setup.
    /// </summary>
    internal static class ViewModelScope
    {
        public static ILifetimeScope Current { get; set; }
    }
}
