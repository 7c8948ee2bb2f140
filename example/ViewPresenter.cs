using System;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;

using Brilavel.CrossMvvm.Core.ViewModel;

namespace Brilavel.EsuControl.Example
{
    /// <summary>
    /// Stands in for the platform's views appearing: a view model that the main view model or a
    /// page shows gets OnViewWillAppear, and the events it raises for its view (PinInvalid,
    /// CloseView) are printed.
    /// </summary>
    public static class ViewPresenter
    {
        private static readonly ConditionalWeakTable<IViewModel, object> _watched = new ConditionalWeakTable<IViewModel, object>();

        public static void Present(IViewModel viewModel)
        {
            if (viewModel == null)
            {
                return;
            }

            // Watched before it appears, so that what it opens while appearing is presented too.
            if (_watched.TryAdd(viewModel, null))
            {
                viewModel.PropertyChanged += OnViewModelChanged;
                foreach (var viewEvent in viewModel.GetType().GetEvents().Where(e => e.EventHandlerType == typeof(Action)))
                {
                    var name = viewEvent.Name;
                    viewEvent.AddEventHandler(viewModel, (Action)(() => Console.WriteLine(TextView.TitleOf(viewModel) + ": " + name)));
                }
            }

            var viewModelBase = viewModel as ViewModelBase;
            if (viewModelBase != null)
            {
                viewModelBase.OnViewWillAppear();
            }
        }

        private static void OnViewModelChanged(object sender, PropertyChangedEventArgs e)
        {
            var property = sender.GetType().GetProperty(e.PropertyName);
            if (property != null && typeof(IViewModel).IsAssignableFrom(property.PropertyType))
            {
                Present((IViewModel)property.GetValue(sender));
            }
        }
    }
}
