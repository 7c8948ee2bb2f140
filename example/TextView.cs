/*
 * Prints view models as indented console text. Show writes the main title, then the search dialog
 * and the current page where they exist, each listed by ShowViewModel through ShowProperty. Only
 * the first level is expanded, a list to one line per item and an object to one line per property;
 * anything deeper is folded into a single line by Inline. Properties chooses which members appear,
 * IsPlain and IsEnumPicker decide what already fits on one line, and a getter that throws is
 * printed in place instead of stopping the listing.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;

using Brilavel.CrossMvvm.Core.ViewModel;
using Brilavel.EsuControl.Core.ViewModel;

namespace Brilavel.EsuControl.Example
{
    /// <summary>
    /// Stands in for the platform's views: writes a view model's public properties as text, one
    /// level deep; Action properties are the buttons.
    /// </summary>
    public static class TextView
    {
        private const int MaxTextLength = 100;

        public static void Show(MainViewModel mainViewModel)
        {
            Console.WriteLine(mainViewModel.Title);
            if (mainViewModel.SearchDialogViewModel != null)
            {
                ShowViewModel("Search dialog", mainViewModel.SearchDialogViewModel);
            }
            if (mainViewModel.DetailViewModel != null)
            {
                ShowViewModel("Page", mainViewModel.DetailViewModel);
            }
        }

        public static string TitleOf(IViewModel viewModel)
        {
            var viewModelBase = viewModel as ViewModelBase;
            // A view model outside ViewModelBase gets just " (TypeName)", because the null title
            // adds nothing.
            return (viewModelBase == null ? null : viewModelBase.Title) + " (" + viewModel.GetType().Name + ")";
        }

        private static void ShowViewModel(string heading, IViewModel viewModel)
        {
            Console.WriteLine(heading + ": " + TitleOf(viewModel));
            // Title is left out because the heading already shows it.
            foreach (var property in Properties(viewModel).Where(p => p.Name != "Title"))
            {
                ShowProperty(viewModel, property, "  ", true);
            }
        }

        /// <summary>
        /// Expanded: a list item by item, an object property by property, each on a line of its own.
        /// </summary>
        private static void ShowProperty(object owner, PropertyInfo property, string indent, bool expand)
        {
            // Tested before the getter runs, so a button is listed even when its Action is null;
            // Program's press refuses a null one.
            if (property.PropertyType == typeof(Action))
            {
                Console.WriteLine(indent + "[button] " + property.Name);
                return;
            }
            var line = indent + property.Name;
            try
            {
                var value = property.GetValue(owner);
                if (IsUntitled(property, value))
                {
                    return;
                }
                if (value == null || !expand || IsInline(value))
                {
                    Console.WriteLine(line + ": " + Inline(value));
                }
                else if (value is IEnumerable)
                {
                    Console.WriteLine(line + ":");
                    var index = 0;
                    foreach (var item in (IEnumerable)value)
                    {
                        Console.WriteLine(indent + "  [" + index++ + "] " + Inline(item));
                    }
                }
                else
                {
                    Console.WriteLine(line + ":");
                    foreach (var nested in Properties(value))
                    {
                        // Passing false makes nested values print on one line each, so the listing
                        // stops two levels down.
                        ShowProperty(value, nested, indent + "  ", false);
                    }
                }
            }
            catch (Exception e)
            {
                // A throwing getter reaches here wrapped in TargetInvocationException, so the
                // inner message is the useful one.
                Console.WriteLine(line + ": (error: " + (e.InnerException ?? e).Message + ")");
            }
        }

        /// <summary>
        /// The readable public properties, without delegates other than Action and without the
        /// popup service.
        /// </summary>
        private static PropertyInfo[] Properties(object value)
        {
            // Indexers are dropped because GetValue without index arguments would throw on them.
            return value.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance)
                .Where(p => p.GetMethod != null && p.GetMethod.IsPublic && p.GetIndexParameters().Length == 0)
                .Where(p => p.PropertyType == typeof(Action) || !typeof(Delegate).IsAssignableFrom(p.PropertyType))
                .Where(p => p.PropertyType != typeof(IPopupService))
                .ToArray();
        }

        /// <summary>
        /// Most nested view models have no title; an empty one is left out.
        /// </summary>
        private static bool IsUntitled(PropertyInfo property, object value)
        {
            // Only null counts; a Title of "" still goes through and Inline writes it as "".
            return property.Name == "Title" && value == null;
        }

        /// <summary>
        /// Values written on one line: plain values, enum pickers, and everything below the first level.
        /// </summary>
        private static bool IsInline(object value)
        {
            return IsPlain(value.GetType()) || IsEnumPicker(value.GetType());
        }

        private static bool IsEnumPicker(Type type)
        {
            return type.IsGenericType && type.GetGenericTypeDefinition() == typeof(EnumBindingProxy<>);
        }

        /// <summary>
        /// The interface test comes first because GetMethod finds no ToString on an interface type.
        /// Any other type counts only if the ToString it uses is declared outside the core library.
        /// </summary>
        private static bool IsPlain(Type type)
        {
            if (type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(decimal) || type == typeof(DateTime) || typeof(Type).IsAssignableFrom(type))
            {
                return true;
            }
            // Besides those, only the types that write themselves, such as IpV4Address.
            return !type.IsInterface && type.GetMethod("ToString", Type.EmptyTypes).DeclaringType.Assembly != typeof(object).Assembly;
        }

        private static string Inline(object value)
        {
            if (value == null)
            {
                return "-";
            }
            var type = value.GetType();
            if (value is string)
            {
                return Text((string)value);
            }
            if (value is DateTime)
            {
                return ((DateTime)value).ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
            }
            if (value is Type)
            {
                return ((Type)value).Name;
            }
            if (IsPlain(type))
            {
                // Numbers, enums and self-writing types. Invariant culture keeps a double such as
                // 1.5 as "1.5".
                return Convert.ToString(value, CultureInfo.InvariantCulture);
            }
            if (IsEnumPicker(type))
            {
                // The proxy's type argument is unknown here, so its properties are read by name.
                // Items Off and On with index 1 give "SelectedIndex 1 of 0 Off | 1 On".
                var items = ((IEnumerable)type.GetProperty("EnumStringItems").GetValue(value)).Cast<object>().Select((item, index) => index + " " + item);
                return "SelectedIndex " + type.GetProperty("SelectedIndex").GetValue(value) + " of " + string.Join(" | ", items);
            }
            if (value is IEnumerable)
            {
                return ((IEnumerable)value).Cast<object>().Count() + " items";
            }
            // Any other object becomes {Name=value, ...} from its plain-typed properties only. The
            // test is on the declared type, so a property typed object is left out even when its
            // value is plain.
            var members = Properties(value)
                .Where(p => IsPlain(p.PropertyType))
                .Select(p => new { p.Name, Value = p.GetValue(value), Property = p })
                .Where(m => !IsUntitled(m.Property, m.Value))
                .Select(m => m.Name + "=" + Inline(m.Value));
            return "{" + string.Join(", ", members) + "}";
        }

        /// <summary>
        /// One line, cut when long; an empty text shows as "".
        /// </summary>
        private static string Text(string text)
        {
            // Newlines and runs of spaces become one space, and the length is counted after that.
            text = Regex.Replace(text, @"\s+", " ").Trim();
            if (text.Length == 0)
            {
                return "\"\"";
            }
            // A 250-character text prints its first 100 characters, then "... (250 chars)".
            return text.Length <= MaxTextLength ? text : text.Substring(0, MaxTextLength) + "... (" + text.Length + " chars)";
        }
    }
}
