// Stand-in for the platform's alert dialogs: printed on the console and answered by the next input line.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

using Brilavel.CrossMvvm.Core.ViewModel;

namespace Brilavel.EsuControl.Example
{
    /// <summary>
    /// Popups wait in order; the oldest one is shown and takes the next line handed to TryAnswer.
    /// </summary>
    public class ConsolePopupService : IPopupService
    {
        private readonly Queue<Popup> _popups = new Queue<Popup>();

        public Task<bool> DisplayAlert(string title, string message, string accept, string cancel)
        {
            var popup = new Popup(title, message, accept, cancel);
            lock (_popups)
            {
                _popups.Enqueue(popup);
                if (_popups.Count == 1)
                {
                    popup.Print();
                }
            }
            return popup.Answer.Task;
        }

        /// <summary>
        /// Answers the shown popup with the line (y or yes accepts); false when no popup is open.
        /// </summary>
        public bool TryAnswer(string line)
        {
            Popup popup;
            lock (_popups)
            {
                if (_popups.Count == 0)
                {
                    return false;
                }
                popup = _popups.Dequeue();
                if (_popups.Count > 0)
                {
                    _popups.Peek().Print();
                }
            }
            var answer = line.Trim().ToLowerInvariant();
            // An alert without a cancel button has only the one answer.
            popup.Answer.SetResult(popup.Cancel == null || answer == "y" || answer == "yes");
            return true;
        }

        private class Popup
        {
            public Popup(string title, string message, string accept, string cancel)
            {
                Title = title;
                Message = message;
                Accept = accept;
                Cancel = cancel;
                // The waiting code goes on on the thread pool, not inside the input loop.
                Answer = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
            }

            public string Title { get; }

            public string Message { get; }

            public string Accept { get; }

            public string Cancel { get; }

            public TaskCompletionSource<bool> Answer { get; }

            public void Print()
            {
                var buttons = Cancel == null ? "[y] " + Accept : "[y] " + Accept + "  [n] " + Cancel;
                Console.WriteLine("POPUP: " + Title + Environment.NewLine + "  " + Message + Environment.NewLine + "  " + buttons);
            }
        }
    }
}
