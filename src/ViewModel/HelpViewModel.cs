/*
 * Backs the help page. Each of its two button actions passes one manual's file name to the PDF
 * viewer. If the viewer throws, an alert is shown instead. The viewer must be given at
 * construction, but the popup service may be missing, and then a failure shows nothing.
 */
using System;

using Brilavel.CrossMvvm.Core.ViewModel;

namespace Brilavel.EsuControl.Core.ViewModel
{
    /// <summary>
    /// The help page: opens the programmer's or the outlet's manual.
    /// </summary>
    public class HelpViewModel : ViewModelBase
    {
        private readonly IPdfViewer _pdfViewer;

        public HelpViewModel(IPdfViewer pdfViewer)
        {
            if (pdfViewer == null)
            {
                throw new ArgumentNullException("pdfViewer");
            }

            _pdfViewer = pdfViewer;

            Title = StringResources.AppNavigation_Help;

            OpenProgrammerManualButtonPressed = () => OpenManual(FileNameResources.Manuals_Programmer);
            OpenOutletManualButtonPressed = () => OpenManual(FileNameResources.Manuals_Outlet);
        }

        public Action OpenProgrammerManualButtonPressed { get; }
        public Action OpenOutletManualButtonPressed { get; }

        /// <summary>
        /// Declared async void so it fits the Action properties. Only the alert is awaited; the
        /// viewer is called synchronously.
        /// </summary>
        private async void OpenManual(string fileName)
        {
            try
            {
                _pdfViewer.Open(fileName);
            }
            catch (Exception)
            {
                // Read into a local once, so the null check and the call use the same service.
                var popupService = PopupService;
                if (popupService != null)
                {
                    await popupService.DisplayAlert(StringResources.HelpView_OpenManualFailedTitle,
                        StringResources.HelpView_OpenManualFailedDetail, StringResources.HelpView_OpenManualFailedOk, null);
                }
            }
        }
    }
}
