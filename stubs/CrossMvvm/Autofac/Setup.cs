// Stand-in for the maker's MVVM framework: only what the core calls.
using System;
using Autofac;
using Autofac.Features.ResolveAnything;
using Brilavel.CrossMvvm.Core.ViewModel;

namespace Brilavel.CrossMvvm.Autofac
{
    public static class Setup
    {
        /// <summary>
        /// Makes every concrete view model resolvable without its own registration, and uses the
        /// built container as the view-model scope until SetViewModelLifetimeScope replaces it.
        /// </summary>
        public static void SetContainerBuilder(ContainerBuilder builder)
        {
            if (builder == null)
            {
                throw new ArgumentNullException("builder");
            }

            builder.RegisterSource(new AnyConcreteTypeNotAlreadyRegisteredSource(type => typeof(IViewModel).IsAssignableFrom(type)));
            builder.RegisterBuildCallback(scope => ViewModelScope.Current = scope);
        }

        public static void SetViewModelLifetimeScope(ILifetimeScope scope)
        {
            if (scope == null)
            {
                throw new ArgumentNullException("scope");
            }

            ViewModelScope.Current = scope;
        }
    }
}
