/*
 * Validates a PIN as it is typed: each distinct EnteredPin value triggers a check, and once the
 * text is exactly four characters and parses as an integer, the injected ValidatePin callback is
 * awaited. A false result raises PinInvalid; a true result raises nothing here, and closing
 * happens only through Close, wired to CloseButtonPressed in the constructor.
 */
namespace Brilavel.EsuControl.Core.ViewModel
{
    using Brilavel.CrossMvvm.Core.ViewModel;
    using System;
    using System.Threading.Tasks;

    public class PinValidationViewModel : ViewModelBase
    {
        private string _enteredPin = null;

        private Func<int, Task<bool>> _validatePin = null;
        private Action _closeButtonPressed = null;

        public PinValidationViewModel()
        {
            CloseButtonPressed = Close;
        }

        public event Action CloseView;

        public event Action PinInvalid;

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
                    // Runs before the change notification; being async void, it proceeds
                    // synchronously up to the awaited callback, then returns, so the notification
                    // is raised while validation may still be pending.
                    OnEnteredPinChanged();

                    RaisePropertyChanged("EnteredPin");
                }
            }
        }

        public Func<int, Task<bool>> ValidatePin
        {
            get
            {
                return _validatePin;
            }
            set
            {
                if (_validatePin != value)
                {
                    _validatePin = value;

                    RaisePropertyChanged("ValidatePin");
                }
            }
        }

        public Action CloseButtonPressed
        {
            get
            {
                return _closeButtonPressed;
            }
            // Private setter: assigned once in the constructor, so the close action cannot be
            // replaced from outside.
            private set
            {
                if (_closeButtonPressed != value)
                {
                    _closeButtonPressed = value;

                    RaisePropertyChanged("CloseButtonPressed");
                }
            }
        }

        public void Close()
        {
            CloseView?.Invoke();
        }

        private async void OnEnteredPinChanged()
        {
            if (EnteredPin == null || EnteredPin.Length != 4)
            {
                return;
            }

            int pin;
            if (!int.TryParse(EnteredPin, out pin))
            {
                return;
            }

            // The local copy keeps the callback used for this check fixed; with no callback set,
            // no validation or event occurs.
            Func<int, Task<bool>> validatePin = ValidatePin;
            if (validatePin != null)
            {
                bool isPinValid = await validatePin.Invoke(pin);
                if (!isPinValid)
                {
                    PinInvalid?.Invoke();
                }
            }
        }
    }
}
