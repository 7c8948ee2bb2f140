/*
 * Backs the legal page. The constructor reads three embedded HTML files once. It pairs each file
 * with its title in a sub-view model, and the page shows these without reading the files again.
 */
using Brilavel.CrossMvvm.Core.ViewModel;
using Brilavel.EsuControl.Core.EmbeddedResource;

namespace Brilavel.EsuControl.Core.ViewModel
{
    /// <summary>
    /// The legal page: terms of use, privacy policy and licences, read from the embedded HTML
    /// files.
    /// </summary>
    public class LegalViewModel : ViewModelBase
    {
        public LegalViewModel()
        {
            Title = StringResources.LegalView_Title;

            TermsOfUse = CreateSubview(StringResources.TermsOfUse_Title, FileNameResources.Legal_TermsOfUse);
            PrivacyPolicy = CreateSubview(StringResources.PrivacyPolicy_Title, FileNameResources.Legal_PrivacyPolicy);
            Licenses = CreateSubview(StringResources.Licences_Title, FileNameResources.Legal_Licenses);
        }

        public LegalSubviewModel TermsOfUse
        {
            get;
        }

        public LegalSubviewModel PrivacyPolicy
        {
            get;
        }

        public LegalSubviewModel Licenses
        {
            get;
        }

        /// <summary>
        /// Runs inside the constructor, so anything EmbeddedResources.GetText throws propagates out
        /// of it and no LegalViewModel is created.
        /// </summary>
        private static LegalSubviewModel CreateSubview(string title, string fileName)
        {
            return new LegalSubviewModel { Title = title, HtmlContent = EmbeddedResources.GetText(fileName) };
        }
    }
}
