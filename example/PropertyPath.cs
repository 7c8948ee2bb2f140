/*
 * Reads and writes values deep in an object graph by reflection, following a dotted path of public
 * instance properties in which a segment may carry a list index. GetValue walks the whole path one
 * segment at a time through Step. SetValue walks only to the owner of the last segment, converts
 * the text to that property's type, sets it and reads it back. Path problems surface as
 * ArgumentException with a message meant for the console user.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Reflection;
using System.Text.RegularExpressions;

namespace Brilavel.EsuControl.Example
{
    /// <summary>
    /// Dotted paths of public properties with list indexes, such as UserBands[2].On.
    /// </summary>
    public static class PropertyPath
    {
        /// <summary>
        /// "UserBands[2]" gives group 1 "UserBands" and group 2 "2"; "On" has no group 2. Spaces,
        /// signs and empty segments don't match.
        /// </summary>
        private static readonly Regex _segment = new Regex(@"^(\w+)(?:\[(\d+)\])?$");

        public static object GetValue(object root, string path)
        {
            var target = root;
            // An empty path splits into one empty segment, which the pattern rejects.
            foreach (var segment in path.Split('.'))
            {
                target = Step(target, segment);
            }
            return target;
        }

        /// <summary>
        /// Sets the last property of the path from the text, converted to the property's type, and
        /// returns the value it then has.
        /// </summary>
        public static object SetValue(object root, string path, string text)
        {
            // For "UserBands[2].On" the dot is at index 12, so the owner is UserBands[2] and the
            // name is On; with no dot the owner is the root.
            var separator = path.LastIndexOf('.');
            var owner = separator < 0 ? root : GetValue(root, path.Substring(0, separator));
            // The last segment is a bare property name and does not go through the pattern, so it
            // can't carry an index.
            var name = path.Substring(separator + 1);
            var property = FindProperty(owner, name);
            if (property.SetMethod == null || !property.SetMethod.IsPublic)
            {
                throw new ArgumentException(name + " can't be set.");
            }
            property.SetValue(owner, Convert(text, property.PropertyType));
            // Read back so the caller sees what the setter kept.
            return property.GetValue(owner);
        }

        private static object Step(object target, string segment)
        {
            var match = _segment.Match(segment);
            if (!match.Success)
            {
                throw new ArgumentException("Not a path segment: " + segment);
            }
            var value = FindProperty(target, match.Groups[1].Value).GetValue(target);
            if (match.Groups[2].Success)
            {
                var list = value as IList;
                if (list == null)
                {
                    throw new ArgumentException(match.Groups[1].Value + " is not a list.");
                }
                value = list[int.Parse(match.Groups[2].Value, CultureInfo.InvariantCulture)];
            }
            return value;
        }

        private static PropertyInfo FindProperty(object target, string name)
        {
            if (target == null)
            {
                throw new ArgumentException("Nothing is there to hold " + name + ".");
            }
            var property = target.GetType().GetProperty(name, BindingFlags.Public | BindingFlags.Instance);
            if (property == null)
            {
                throw new ArgumentException(target.GetType().Name + " has no property " + name + ".");
            }
            return property;
        }

        private static object Convert(string text, Type type)
        {
            if (type == typeof(string))
            {
                return text;
            }
            // Tested before IConvertible, which enums also implement. Enum.Parse ignores case and
            // also accepts a number such as "2".
            if (type.IsEnum)
            {
                return Enum.Parse(type, text, true);
            }
            if (typeof(IConvertible).IsAssignableFrom(type))
            {
                // Invariant culture, so "2.5" means two and a half whatever the machine's locale.
                return System.Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
            }
            // Value types such as IpV4Address parse themselves.
            var parse = type.GetMethod("Parse", BindingFlags.Public | BindingFlags.Static, null, new[] { typeof(string) }, null);
            if (parse == null)
            {
                throw new ArgumentException("A " + type.Name + " can't be written as text.");
            }
            // An exception thrown by Parse arrives wrapped in TargetInvocationException, which
            // Program's input loop unwraps.
            return parse.Invoke(null, new object[] { text });
        }
    }
}
