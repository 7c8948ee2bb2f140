/*
 * Declares app navigation, exposing the current item, the current view model type and the list of
 * items, with three ways to navigate: by generic type, by Type or by item.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace Brilavel.EsuControl.Core.ViewModel
{
  public interface IAppNavigation : INotifyPropertyChanged
  {
    AppNavigationItem CurrentNavigationItem { get; }
    IList<AppNavigationItem> NavigationItems { get; }
    Type CurrentViewModelType { get; }

    /// <summary>
    /// The generic form constrains the target to a class that implements CrossMvvm's IViewModel.
    /// </summary>
    void NavigateTo<TViewModel>() where TViewModel : class, CrossMvvm.Core.ViewModel.IViewModel;
    void NavigateTo(Type viewModelType);
    void NavigateTo(AppNavigationItem navigationItem);
  }
}
