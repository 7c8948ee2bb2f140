/*
 * Checks the PIN entry and PIN assignment dialogs against a fake callback that records each PIN
 * handed over and answers with _answer. Validation calls back as soon as four digits are entered.
 * Assignment waits for the button, then runs the success animation before closing the view.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Brilavel.EsuControl.Core.ViewModel;
using Xunit;

namespace Brilavel.EsuControl.Tests
{
    public class PinDialogTests
    {
        /// <summary>
        /// Holds each PIN passed to Record, in call order. xUnit creates a new instance per test,
        /// so each test starts with an empty list.
        /// </summary>
        private readonly List<int> _pins = new List<int>();
        private bool _answer = true;

        /// <summary>
        /// Stands in for ValidatePin and AssignPin: it records the PIN and returns _answer, which
        /// is true unless a test sets it to false first.
        /// </summary>
        private Task<bool> Record(int pin)
        {
            _pins.Add(pin);
            return Task.FromResult(_answer);
        }

        [Fact]
        public void FourDigitsAreValidated()
        {
            var dialog = new PinValidationViewModel { ValidatePin = Record };
            int invalid = 0;
            dialog.PinInvalid += () => invalid++;

            // Three digits, a non-digit and null must all be ignored, with no callback and no
            // PinInvalid.
            dialog.EnteredPin = "123";
            dialog.EnteredPin = "12a4";
            dialog.EnteredPin = null;
            Assert.Empty(_pins);

            dialog.EnteredPin = "1234";
            Assert.Equal(new[] { 1234 }, _pins);
            Assert.Equal(0, invalid);
        }

        [Fact]
        public void RefusedPinRaisesPinInvalid()
        {
            _answer = false;
            var dialog = new PinValidationViewModel { ValidatePin = Record };
            int invalid = 0;
            dialog.PinInvalid += () => invalid++;

            // The leading zeros are dropped, so "0042" is passed on as 42. The false answer then
            // raises PinInvalid once.
            dialog.EnteredPin = "0042";

            Assert.Equal(new[] { 42 }, _pins);
            Assert.Equal(1, invalid);
        }

        [Fact]
        public void ApplyButtonShowsOnlyWithFourCharacters()
        {
            var dialog = new PinAssignmentViewModel();

            dialog.EnteredPin = "123";
            Assert.False(dialog.ShowApplyButton);
            dialog.EnteredPin = "1234";
            Assert.True(dialog.ShowApplyButton);
            // Five characters hide the button again, so it shows for exactly four.
            dialog.EnteredPin = "12345";
            Assert.False(dialog.ShowApplyButton);
        }

        [Fact]
        public void AssignedPinAnimatesAndCloses()
        {
            var dialog = new PinAssignmentViewModel { AssignPin = Record };
            var steps = new List<string>();
            dialog.StartPinSuccessfulAnimation = () => { steps.Add("animation"); return Task.CompletedTask; };
            dialog.CloseView += () => steps.Add("close");

            dialog.EnteredPin = "123";
            dialog.AssignPinButtonPressed();
            dialog.EnteredPin = "12a4";
            dialog.AssignPinButtonPressed();
            Assert.Empty(_pins);

            dialog.EnteredPin = "4321";
            dialog.AssignPinButtonPressed();
            Assert.Equal(new[] { 4321 }, _pins);
            Assert.Equal(new[] { "animation", "close" }, steps);
        }
    }
}
