/*
 * Drives the help, legal, about and menu view models of the app shared by the "App" collection.
 * The tests check what those view models hand to the fake platform, raise as popups or put into
 * the detail view. Because one app instance serves every test in the collection, a test that
 * changes navigation or culture puts it back before it ends.
 */
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using Brilavel.EsuControl.Core;
using Brilavel.EsuControl.Core.ViewModel;
using Xunit;

namespace Brilavel.EsuControl.Tests
{
    /// <summary>Help, legal, about, menu navigation and the German resources.</summary>
    [Collection("App")]
    public class PageTests : AppTests
    {
        public PageTests(AppFixture app) : base(app)
        {
        }

        [Fact]
        public async Task Help_OpensTheManuals_AFailureIsReported()
        {
            var help = AppFixture.ViewModel<HelpViewModel>();
            // Platform.Opened records each file the app asked to open, so its last entry must be
            // the programmer manual's file name.
            help.OpenProgrammerManualButtonPressed();
            Assert.Equal("Manual_Programmer.pdf", App.Platform.Opened.Last());

            // MissingFile makes the fake platform fail on that file. The popup count taken just
            // before lets WaitFor consider only popups raised after this point.
            App.Platform.MissingFile = "Manual_Outlet.pdf";
            int popups = App.Popups.Count;
            help.OpenOutletManualButtonPressed();
            await App.Popups.WaitFor(StringResources.HelpView_OpenManualFailedTitle, popups);
        }

        [Fact]
        public void Legal_TextsAreLoaded()
        {
            var legal = AppFixture.ViewModel<LegalViewModel>();
            Assert.Contains("<h1>Terms of Use</h1>", legal.TermsOfUse.HtmlContent);
            Assert.Contains("<h1>Privacy Policy</h1>", legal.PrivacyPolicy.HtmlContent);
            Assert.Contains("<h1>Licenses</h1>", legal.Licenses.HtmlContent);
        }

        [Fact]
        public void About_ShowsCompanyNameVersionAndCopyright()
        {
            var about = AppFixture.ViewModel<AboutViewModel>();
            Assert.Equal(("Brilavel ESU Control", "Version " + Platform.Version, "© 2026 Brilavel"), (about.Title, about.Version, about.Copyright));
        }

        [Fact]
        public void Menu_ClickShowsThePageAndSelectsTheItem()
        {
            var menu = (MenuViewModel)App.Main.MasterViewModel;
            Assert.Equal(new[] { "Outlet configuration", "Settings", "Help", "Legal" }, menu.MenuItems.Select(item => item.Title));
            // The finally block returns to the first page, so later tests in the shared app still
            // start on the outlet configuration page.
            try
            {
                menu.MenuItemClick(menu.MenuItems[1]);
                Assert.IsType<SettingsViewModel>(App.Main.DetailViewModel);
                Assert.Equal(new[] { false, true, false, false }, menu.MenuItems.Select(item => item.Selected));
                // The about item is not one of MenuItems, so showing it leaves every listed item
                // unselected.
                menu.MenuItemClick(menu.AboutMenuItem);
                Assert.IsType<AboutViewModel>(App.Main.DetailViewModel);
                Assert.DoesNotContain(menu.MenuItems, item => item.Selected);
            }
            finally
            {
                menu.MenuItemClick(menu.MenuItems[0]);
            }
            Assert.IsType<OutletConfigurationViewModel>(App.Main.DetailViewModel);
        }

        [Fact]
        public void German_TheAppShowsItsGermanTexts()
        {
            // The UI culture is swapped so that the menu is built from German resources. It is
            // restored in finally so that other tests keep theirs.
            CultureInfo culture = CultureInfo.CurrentUICulture;
            CultureInfo.CurrentUICulture = new CultureInfo("de-DE");
            try
            {
                Assert.Equal("Info", new MenuViewModel(App.Resolve<IAppNavigation>()).AboutMenuItem.Title);
            }
            finally
            {
                CultureInfo.CurrentUICulture = culture;
            }
            // The German resource classes are read directly here, so this check does not depend on
            // the current culture.
            Assert.Equal(("Einstellungen", "Manual_Programmer.pdf"), (StringResources_de.AppNavigation_Settings, FileNameResources_de.Manuals_Programmer));
        }
    }
}
