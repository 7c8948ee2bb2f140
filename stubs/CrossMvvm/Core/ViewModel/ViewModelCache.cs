// Stand-in for the maker's MVVM framework: only what the core calls.
using System;
using System.Collections.Generic;
using Autofac;

namespace Brilavel.CrossMvvm.Core.ViewModel
{
    /// <summary>
    /// One view model instance per type, resolved from the view-model scope on first use.
    /// </summary>
    public static class ViewModelCache
    {
        private static readonly Dictionary<Type, IViewModel> _cache = new Dictionary<Type, IViewModel>();

        public static IViewModel GetOrCreate(Type viewModelType)
        {
            if (viewModelType == null)
            {
                throw new ArgumentNullException("viewModelType");
            }

            lock (_cache)
            {
                IViewModel viewModel;
                if (!_cache.TryGetValue(viewModelType, out viewModel))
                {
                    viewModel = (IViewModel)ViewModelScope.Current.Resolve(viewModelType);
                    _cache[viewModelType] = viewModel;
                }
                return viewModel;
            }
        }
    }
}
