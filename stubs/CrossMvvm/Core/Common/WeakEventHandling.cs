// Stand-in for the maker's MVVM framework: only what the core calls.
using System;
using System.ComponentModel;

namespace Brilavel.CrossMvvm.Core.Common
{
    public static class WeakEventHandling
    {
        /// <summary>
        /// The source holds the listener weakly; once the listener is collected, the subscription
        /// is removed at the next event. The handler selector must not capture the listener.
        /// </summary>
        public static void Subscribe<T>(INotifyPropertyChanged source, T listener, Func<T, PropertyChangedEventHandler> handler) where T : class
        {
            if (source == null)
            {
                throw new ArgumentNullException("source");
            }
            if (listener == null)
            {
                throw new ArgumentNullException("listener");
            }
            if (handler == null)
            {
                throw new ArgumentNullException("handler");
            }

            var weakListener = new WeakReference<T>(listener);
            PropertyChangedEventHandler forwarder = null;
            forwarder = (sender, e) =>
            {
                T target;
                if (weakListener.TryGetTarget(out target))
                {
                    handler(target)(sender, e);
                }
                else
                {
                    source.PropertyChanged -= forwarder;
                }
            };
            source.PropertyChanged += forwarder;
        }
    }
}
