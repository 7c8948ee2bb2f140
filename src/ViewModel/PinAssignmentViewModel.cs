/*
 * Drives a four-character PIN entry dialog: typing updates EnteredPin, which enables the apply
 * action only at exactly four characters. Pressing apply parses the text to an integer and hands
 * it to the injected AssignPin callback; a true result plays the optional success animation, a
 * false one shows an error alert, and either way the view is asked to close through CloseView.
 * Both actions are exposed as delegates wired in the constructor.
 */
namespace Brilavel.EsuControl.Core.ViewModel
{
    using Brilavel.CrossMvvm.Core.ViewModel;
    using System;
    using System.Threading.Tasks;

    public partial class PinAssignmentViewModel : ViewModelBase
    {
        private string _enteredPin = null;

        private bool _showApplyButton = false;

        private Func<int, Task<bool>> _assignPin = null;

        public PinAssignmentViewModel()
        {
            AssignPinButtonPressed = OnAssignPinButtonPressed;
            CloseButtonPressed = Close;
        }


        /// <summary>
        /// Raised by Close after both successful and failed assignments; with no subscribers Close
        /// does nothing.
        /// </summary>
        public event Action CloseView;

        public string EnteredPin
        {
            get
            {
                return _enteredPin;
            }
            set
            {
                if (_enteredPin != value)
                {
                    _enteredPin = value;

                    RaisePropertyChanged("EnteredPin");

                    // Recomputed after every distinct change so ShowApplyButton stays in step with
                    // the text.
                    CheckShowApplyButton();
                }
            }
        }

        public bool ShowApplyButton
        {
            get
            {
                return _showApplyButton;
            }
            set
            {
                if (_showApplyButton != value)
                {
                    _showApplyButton = value;

                    RaisePropertyChanged("ShowApplyButton");
                }
            }
        }

        public Action AssignPinButtonPressed { get; }
        public Action CloseButtonPressed { get; }

        public Func<Task> StartPinSuccessfulAnimation { get; set; }

        public Func<int, Task<bool>> AssignPin
        {
            get
            {
                return _assignPin;
            }
            set
            {
                if (_assignPin != value)
                {
                    _assignPin = value;

                    RaisePropertyChanged("AssignPin");
                }
            }
        }

        public void Close()
        {
                CloseView?.Invoke();
        }

        private void CheckShowApplyButton()
        {
            // Checks length only: "12a4" also enables the button and is then rejected by the parse
            // in OnAssignPinButtonPressed.
            ShowApplyButton = (EnteredPin != null) && (EnteredPin.Length == 4);
        }

        private async void OnAssignPinButtonPressed()
        {
            // Re-checked here because the action delegate can be invoked regardless of the
            // button's visibility.
            if (!ShowApplyButton)
            {
                return;
            }

            int pin;
            // "0042" parses to 42, so leading zeros are not kept in the value passed on.
            if (!int.TryParse(EnteredPin, out pin))
            {
                return;
            }

            // Copied to a local so a reassignment during the await cannot swap the callback
            // mid-flow; without a callback nothing happens and the view stays open.
            Func<int, Task<bool>> assignPin = AssignPin;
            if (assignPin != null)
            {
                bool isPinAssigned = await assignPin.Invoke(pin);

                if (isPinAssigned)
                {
                    Func<Task> startPinSuccessfulAnimation = StartPinSuccessfulAnimation;
                    if (startPinSuccessfulAnimation != null)
                    {
                        await startPinSuccessfulAnimation.Invoke();
                    }
                }
                else
                {
                    await PopupService.DisplayAlert(StringResources.PinAssignmentView_AssignmentError_Title,
                        StringResources.PinAssignmentView_AssignmentError_Message, StringResources.PinAssignmentView_AssignmentError_AcceptButton, null);
                }

                // Reached only after the awaited animation or alert completes.
                Close();
            }
        }
    }
}
