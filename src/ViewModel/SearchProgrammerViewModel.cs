/*
 * Drives a searching-for-programmer screen. It sets a title and a message chosen by the stored
 * connection type, builds four fixed slides and cycles through them on a timer. Each SelectedPage
 * change, whether from the timer or the view, restarts the timer. Close stops the timer, raises
 * CloseView and only then sets Closed.
 */
using System;
using System.Collections.Generic;
using Brilavel.CrossMvvm.Core.ViewModel;
using Brilavel.EsuControl.Core.Application;
using Brilavel.EsuControl.Core.Common;

namespace Brilavel.EsuControl.Core.ViewModel
{
    public class SearchProgrammerViewModel : ViewModelBase
    {
        private IList<SlideViewModel> _pages;
        private int _selectedPage;
        private Timer _pageChangeTimer;
        private Action _closeButtonPressed;
        private string _message;
        private bool _closed;

        public SearchProgrammerViewModel(IAppPreferencesManager preferencesManager)
        {
            if(preferencesManager == null)
                throw new ArgumentNullException("preferencesManager");

            Title = StringResources.SearchProgrammerView_Title;

            // A Uart connection gets the USB message, and every other connection type gets the
            // general one.
            Message = preferencesManager.ConnectionType ==  AppConnectionType.Uart ? 
                StringResources.SearchProgrammerView_MessageUsb : 
                StringResources.SearchProgrammerView_Message;

            CloseButtonPressed = Close;

            _pages = new List<SlideViewModel>();

            _pages.Add(new SlideViewModel
                {
                    Title = StringResources.SearchProgrammerView_Slide1_Title,
                    Detail = StringResources.SearchProgrammerView_Slide1_Detail,
                    ImageName = "startup_cell_1"
                });
            _pages.Add(new SlideViewModel
                {
                    Title = StringResources.SearchProgrammerView_Slide2_Title,
                    Detail = StringResources.SearchProgrammerView_Slide2_Detail,
                    ImageName = "startup_cell_2"
                });
            _pages.Add(new SlideViewModel
                {
                    Title = StringResources.SearchProgrammerView_Slide3_Title,
                    Detail = StringResources.SearchProgrammerView_Slide3_Detail,
                    ImageName = "startup_cell_3"
                });
            _pages.Add(new SlideViewModel
                {
                    Title = StringResources.SearchProgrammerView_Slide4_Title,
                    Detail = StringResources.SearchProgrammerView_Slide4_Detail,
                    ImageName = "startup_cell_4"
                });

            // The timer is started as soon as the view model is built, so slides start advancing
            // before any interaction, calling OnPageChangeTimerExpired each time the interval
            // given to Timer runs out.
            _pageChangeTimer = new Timer(OnPageChangeTimerExpired, null, 5000);
            _pageChangeTimer.Start();
        }

        public IList<SlideViewModel> Pages { get { return _pages; } }

        public int SelectedPage 
        { 
            get
            {
                return _selectedPage;
            }
            set
            {
                // The equality check means assigning the current page again neither raises
                // PropertyChanged nor resets the timer.
                if(_selectedPage != value)
                {
                    _selectedPage = value;
                    RaisePropertyChanged("SelectedPage");
                    OnPageSelected(value);
                }
            }
        }

        public Action CloseButtonPressed
        {
            get
            {
                return _closeButtonPressed;
            }
            private set
            {
                if(_closeButtonPressed != value)
                {
                    _closeButtonPressed = value;
                    RaisePropertyChanged("CloseButtonPressed");
                }
            }
        }

        public string Message
        {
            get 
            {
                return _message;
            }
            set
            {
                if(_message != value)
                {
                    _message = value;
                    RaisePropertyChanged("Message");
                }
            }
        }

        public event Action CloseView;

        public bool Closed
        {
            get
            {
                return _closed;
            }
            set
            {
                if(_closed != value)
                {
                    _closed = value;
                    RaisePropertyChanged("Closed");
                }
            }
        }

        public void Close()
        {
            _pageChangeTimer.Stop();

            // Copying the event to a local first keeps a handler that is removed between the null
            // check and the call from causing a NullReferenceException.
            var handler = CloseView;
            if(handler !=null)
                handler();

            // Closed is set after the CloseView handlers run, so those handlers still read it as
            // false.
            Closed = true;
        }

        /// <summary>
        /// SlideViewModel declares no Title of its own, so the slide initializers set the one it
        /// inherits from ViewModelBase. Detail and ImageName are plain auto-properties that raise
        /// no change notifications.
        /// </summary>
        public class SlideViewModel : ViewModelBase
        {
            public SlideViewModel()
            {
            }

            public string Detail{ get; set; }

            public string ImageName{ get; set; }
        }

        private void TimerReset()
        {
            // Stopping and then starting again restarts the countdown after every page change,
            // whether the view or the timer made it.
            _pageChangeTimer.Stop();
            _pageChangeTimer.Start();
        }

        private void OnPageSelected(int page)
        {
            TimerReset();
        }

        private void OnPageChangeTimerExpired(object state)
        {
            // Moves one slide forward and wraps after the last one: with four pages the order is
            // 0, 1, 2, 3, then 0 again. Assigning SelectedPage also resets the timer through
            // OnPageSelected.
            if (SelectedPage + 1 < Pages.Count)
                SelectedPage++;
            else
                SelectedPage = 0;
        }
    }
}
