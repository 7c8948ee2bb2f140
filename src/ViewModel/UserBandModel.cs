/*
 * Bindable model of one user band, holding a band number, an on flag and a modified flag, each
 * raising PropertyChanged only when its value changes.
 */
using Brilavel.CrossMvvm.Core.ViewModel;

namespace Brilavel.EsuControl.Core.ViewModel
{
    public class UserBandModel : ViewModelBase
    {
        /// <summary>
        /// Starts at band 0 with On false until the owner sets values.
        /// </summary>
        private int _userBand = 0;
        private bool _on = false;
        /// <summary>
        /// Independent of the other two properties: setting UserBand or On leaves it unchanged, so
        /// whoever edits the band must set it.
        /// </summary>
        private bool _modified = false;

        public UserBandModel()
        {
        }

        public int UserBand
        {
            get
            {
                return _userBand;
            }
            set
            {
                if (_userBand != value)
                {
                    _userBand = value;
                    RaisePropertyChanged("UserBand");
                }
            }
        }

        public bool On
        {
            get
            {
                return _on;
            }
            set
            {
                if (_on != value)
                {
                    _on = value;
                    RaisePropertyChanged("On");
                }
            }

        }
        public bool Modified
        {
            get
            {
                return _modified;
            }
            set
            {
                if (_modified != value)
                {
                    _modified = value;
                    RaisePropertyChanged("Modified");
                }
            }
        }
    }
}
