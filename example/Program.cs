using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Threading;

using Brilavel.CrossMvvm.Core.ViewModel;
using Brilavel.EsuControl.Core.ViewModel;

namespace Brilavel.EsuControl.Example
{
    /// <summary>
    /// Starts the application as the platform does, then reads commands from standard input, one a
    /// line: show, menu, go N, set PATH VALUE, press PATH, suspend, resume, wait N, quit. A path that
    /// starts with "search." means the search dialog, any other the current page. While a popup is
    /// open, the next line answers it.
    /// </summary>
    public static class Program
    {
        private static ExampleApplication _application;
        private static ConsolePopupService _popupService;
        private static MainViewModel _mainViewModel;

        public static void Main(string[] args)
        {
            var preferencesPath = args.Length > 0 ? args[0] : "preferences.txt";
            _popupService = new ConsolePopupService();
            _application = new ExampleApplication(new TextFilePreferences(preferencesPath), _popupService);

            _application.InitializeOnce();
            _application.StartServices();
            _mainViewModel = (MainViewModel)ViewModelCache.GetOrCreate(typeof(MainViewModel));
            ViewPresenter.Present(_mainViewModel);
            ViewPresenter.Present(_mainViewModel.DetailViewModel);
            _application.SuspendResumeActivator.AppStarting();

            // Input from a file or pipe is not on the screen, so it is echoed.
            var echo = Console.IsInputRedirected;
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                if (echo)
                {
                    Console.WriteLine("> " + line);
                }
                if (_popupService.TryAnswer(line))
                {
                    continue;
                }
                if (line.Trim() == "quit")
                {
                    break;
                }
                try
                {
                    Execute(line);
                }
                catch (Exception e)
                {
                    Console.WriteLine("error: " + ((e is TargetInvocationException ? e.InnerException : null) ?? e).Message);
                }
            }
        }

        private static void Execute(string line)
        {
            var parts = line.Trim().Split(new[] { ' ' }, 3);
            var argument = parts.Length > 1 ? parts[1] : string.Empty;
            switch (parts[0])
            {
                case "":
                    break;
                case "show":
                    TextView.Show(_mainViewModel);
                    break;
                case "menu":
                    var items = MenuItems();
                    for (var i = 0; i < items.Length; i++)
                    {
                        Console.WriteLine((i + 1) + " " + items[i].Title + (items[i].Selected ? " *" : string.Empty));
                    }
                    break;
                case "go":
                    var menu = (MenuViewModel)_mainViewModel.MasterViewModel;
                    menu.MenuItemClick(MenuItems()[int.Parse(argument, CultureInfo.InvariantCulture) - 1]);
                    Console.WriteLine("Page: " + TextView.TitleOf(_mainViewModel.DetailViewModel));
                    break;
                case "set":
                    var value = PropertyPath.SetValue(Root(ref argument), argument, parts.Length > 2 ? parts[2] : string.Empty);
                    Console.WriteLine(parts[1] + " = " + value);
                    break;
                case "press":
                    var action = PropertyPath.GetValue(Root(ref argument), argument) as Action;
                    if (action == null)
                    {
                        throw new ArgumentException(parts[1] + " is not a button that can be pressed now.");
                    }
                    action();
                    break;
                case "suspend":
                    _application.SuspendResumeActivator.AppSuspending();
                    break;
                case "resume":
                    _application.SuspendResumeActivator.AppResuming();
                    break;
                case "wait":
                    Thread.Sleep(TimeSpan.FromSeconds(double.Parse(argument, CultureInfo.InvariantCulture)));
                    break;
                default:
                    throw new ArgumentException("Unknown command: " + parts[0] + " (show, menu, go N, set PATH VALUE, press PATH, suspend, resume, wait N, quit)");
            }
        }

        /// <summary>
        /// The menu items and then About, as the menu shows them.
        /// </summary>
        private static AppNavigationItem[] MenuItems()
        {
            var menu = (MenuViewModel)_mainViewModel.MasterViewModel;
            return menu.MenuItems.Concat(new[] { menu.AboutMenuItem }).ToArray();
        }

        /// <summary>
        /// The search dialog for a path starting with "search." (which is then taken off), else the
        /// current page.
        /// </summary>
        private static object Root(ref string path)
        {
            if (path.StartsWith("search.", StringComparison.Ordinal))
            {
                path = path.Substring("search.".Length);
                if (_mainViewModel.SearchDialogViewModel == null)
                {
                    throw new ArgumentException("No search dialog is open.");
                }
                return _mainViewModel.SearchDialogViewModel;
            }
            return _mainViewModel.DetailViewModel;
        }
    }
}
