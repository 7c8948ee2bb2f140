using System;
using System.ComponentModel;

using Brilavel.CrossMvvm.Core.Common;
using Brilavel.EsuControl.Core.Domain;

namespace Brilavel.EsuControl.Core.Application
{
    /// <summary>
    /// Listens to the provider's current programmer: when it changes, stops listening to the old
    /// one and listens to the new one.
    /// </summary>
    public abstract class CurrentProgrammerFollower
    {
        private readonly IProgrammerProvider _programmerProvider;
        private IProgrammer _programmer;

        protected CurrentProgrammerFollower(IProgrammerProvider programmerProvider)
        {
            if (programmerProvider == null)
            {
                throw new ArgumentNullException("programmerProvider");
            }

            _programmerProvider = programmerProvider;
        }

        /// <summary>
        /// The followed programmer, or null while none is connected.
        /// </summary>
        protected IProgrammer Programmer
        {
            get
            {
                return _programmer;
            }
        }

        /// <summary>
        /// Called last by the subclass constructor, once its own fields are set, because the
        /// current programmer is followed at once.
        /// </summary>
        protected void StartFollowing()
        {
            WeakEventHandling.Subscribe(_programmerProvider, this, l => l.OnProgrammerProviderChanged);
            FollowProgrammer(_programmerProvider.CurrentProgrammer);
        }

        /// <summary>
        /// Called after another programmer (or none) has become the followed one.
        /// </summary>
        protected abstract void OnProgrammerFollowed();

        /// <summary>
        /// Called when a property of the followed programmer changes.
        /// </summary>
        protected abstract void OnProgrammerChanged(IProgrammer programmer, string propertyName);

        private void OnProgrammerProviderChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "CurrentProgrammer")
            {
                FollowProgrammer(_programmerProvider.CurrentProgrammer);
            }
        }

        private void FollowProgrammer(IProgrammer programmer)
        {
            if (_programmer != null)
            {
                _programmer.PropertyChanged -= OnProgrammerPropertyChanged;
            }
            _programmer = programmer;
            if (_programmer != null)
            {
                _programmer.PropertyChanged += OnProgrammerPropertyChanged;
            }

            OnProgrammerFollowed();
        }

        private void OnProgrammerPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            OnProgrammerChanged((IProgrammer)sender, e.PropertyName);
        }
    }
}
