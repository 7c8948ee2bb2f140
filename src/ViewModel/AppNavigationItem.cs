/*
 * Bindable menu entry holding an icon name, the view model type to show when the entry is chosen,
 * and a selected flag. Each setter raises PropertyChanged only when the value actually changes,
 * and Title comes from the base view model.
 */
using System;

using Brilavel.CrossMvvm.Core.ViewModel;

namespace Brilavel.EsuControl.Core.ViewModel
{
    public class AppNavigationItem : ViewModelBase
    {
        private string _icon;
        private Type _viewModelType;
        private bool _selected;

        public AppNavigationItem()
        {
        }

        public string Icon
        {
            get
            {
                return _icon;
            }
            set
            {
                if (_icon != value)
                {
                    _icon = value;
                    RaisePropertyChanged("Icon");
                }
            }
        }

        /// <summary>
        /// MainViewModel reads this type from the current navigation item to choose the detail view
        /// model.
        /// </summary>
        public Type ViewModelType
        {
            get
            {
                return _viewModelType;
            }
            set
            {
                if (_viewModelType != value)
                {
                    _viewModelType = value;
                    RaisePropertyChanged("ViewModelType");
                }
            }
        }

        public bool Selected
        {
            get
            {
                return _selected;
            }
            set
            {
                if (_selected != value)
                {
                    _selected = value;
                    RaisePropertyChanged("Selected");
                }
            }
        }
    }
}
