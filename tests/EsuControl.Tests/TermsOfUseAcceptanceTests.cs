/*
 * Checks that setting TermsOfUseAcceptance to true stores accepted version 1 through
 * AppPreferencesManager over the in-memory fake, and that setting it to false stores 0.
 */
using System.Collections.Generic;
using Brilavel.EsuControl.Core.Application;
using Xunit;

namespace Brilavel.EsuControl.Tests
{
    public class TermsOfUseAcceptanceTests
    {
        [Fact]
        public void AcceptanceIsTheStoredVersionOne()
        {
            var preferences = new AppPreferencesManager(new MemoryPreferences());
            var terms = new TermsOfUseAcceptance(preferences);
            var raised = new List<string>();
            terms.PropertyChanged += (s, e) => raised.Add(e.PropertyName);
            Assert.False(terms.TermsOfUseAccepted);

            terms.TermsOfUseAccepted = true;
            Assert.Equal(1, preferences.TermsOfUseVersionAccepted);
            Assert.True(terms.TermsOfUseAccepted);
            // The first assignment must raise exactly one notification, named for the property;
            // events from the later false assignment are not checked.
            Assert.Equal(new[] { "TermsOfUseAccepted" }, raised);

            terms.TermsOfUseAccepted = false;
            Assert.Equal(0, preferences.TermsOfUseVersionAccepted);
            Assert.False(terms.TermsOfUseAccepted);
        }
    }
}
