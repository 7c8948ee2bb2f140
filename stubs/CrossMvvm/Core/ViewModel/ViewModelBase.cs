// Stand-in for the maker's MVVM framework: only what the core calls.
using System.ComponentModel;
using Autofac;

namespace Brilavel.CrossMvvm.Core.ViewModel
{
    public abstract class ViewModelBase : IViewModel
    {
        private string _title;

        public event PropertyChangedEventHandler PropertyChanged;

        public string Title
        {
            get
            {
                return _title;
            }
            set
            {
                if (_title != value)
                {
                    _title = value;
                    RaisePropertyChanged("Title");
                }
            }
        }

        /// <summary>
        /// The popup service registered in the view-model scope; null when none is.
        /// </summary>
        public IPopupService PopupService
        {
            get
            {
                var scope = ViewModelScope.Current;
                return scope == null ? null : scope.ResolveOptional<IPopupService>();
            }
        }

        public virtual void OnViewWillAppear()
        {
        }

        protected void RaisePropertyChanged(string propertyName)
        {
            var handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
