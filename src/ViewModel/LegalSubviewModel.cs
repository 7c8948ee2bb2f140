/*
 * Holds an HTML string for display and raises the HtmlContent change notification only when a
 * different string is assigned, so bindings refresh on real changes and not on repeated identical
 * assignments.
 */
namespace Brilavel.EsuControl.Core.ViewModel
{
    using Brilavel.CrossMvvm.Core.ViewModel;

    public class LegalSubviewModel : ViewModelBase
    {
        private string _htmlContent = null;

        public LegalSubviewModel()
        {
        }

        public string HtmlContent
        {
            get
            {
                return _htmlContent;
            }
            set
            {
                if (_htmlContent != value)
                {
                    _htmlContent = value;

                    RaisePropertyChanged("HtmlContent");
                }
            }
        }
    }
}
