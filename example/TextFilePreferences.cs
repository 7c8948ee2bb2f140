// Stand-in for the platform's preference store: a key=value text file.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

using Brilavel.EsuControl.Core.Application;

namespace Brilavel.EsuControl.Example
{
    /// <summary>
    /// Keeps the values in memory and writes the whole file after every change.
    /// </summary>
    public class TextFilePreferences : IAppPreferences
    {
        private readonly string _path;
        /// <summary>
        /// Maps each key to its stored text. It is also the lock for every read and write, so Save
        /// sees a consistent set.
        /// </summary>
        private readonly Dictionary<string, string> _values = new Dictionary<string, string>();

        public TextFilePreferences(string path)
        {
            if (path == null)
            {
                throw new ArgumentNullException("path");
            }

            _path = path;
            // Without a file the store starts empty, and the first change creates the file.
            if (File.Exists(_path))
            {
                foreach (var line in File.ReadAllLines(_path))
                {
                    // Only the first '=' splits, so "a=b=c" gives key "a" and value "b=c". Lines
                    // with no '=' or with an empty key are skipped, and a repeated key keeps its
                    // last value. The key is trimmed; the value is not.
                    var separator = line.IndexOf('=');
                    if (separator > 0)
                    {
                        _values[line.Substring(0, separator).Trim()] = line.Substring(separator + 1);
                    }
                }
            }
        }

        public bool HasValue(string key)
        {
            lock (_values)
            {
                return _values.ContainsKey(key);
            }
        }

        public void ClearValue(string key)
        {
            lock (_values)
            {
                _values.Remove(key);
                // Save runs inside the lock because it reads the dictionary without locking.
                Save();
            }
        }

        public void ClearAllValues()
        {
            lock (_values)
            {
                _values.Clear();
                Save();
            }
        }

        /// <summary>
        /// Stored as "True" or "False", which bool.Parse reads back.
        /// </summary>
        public void WriteBoolean(string key, bool value)
        {
            Write(key, value);
        }

        public void WriteInt(string key, int value)
        {
            Write(key, value);
        }

        public void WriteLong(string key, long value)
        {
            Write(key, value);
        }

        public void WriteFloat(string key, float value)
        {
            Write(key, value);
        }

        public void WriteString(string key, string value)
        {
            Write(key, value);
        }

        /// <summary>
        /// Stored as the enum's name, or as its number when the value has no name.
        /// </summary>
        public void WriteEnum<T>(string key, T value) where T : struct
        {
            Write(key, value);
        }

        public bool ReadBoolean(string key, bool defaultValue)
        {
            return Read(key, defaultValue, bool.Parse);
        }

        public int ReadInt(string key, int defaultValue)
        {
            return Read(key, defaultValue, s => int.Parse(s, CultureInfo.InvariantCulture));
        }

        public long ReadLong(string key, long defaultValue)
        {
            return Read(key, defaultValue, s => long.Parse(s, CultureInfo.InvariantCulture));
        }

        public float ReadFloat(string key, float defaultValue)
        {
            return Read(key, defaultValue, s => float.Parse(s, CultureInfo.InvariantCulture));
        }

        public string ReadString(string key, string defaultValue)
        {
            return Read(key, defaultValue, s => s);
        }

        public T ReadEnum<T>(string key, T defaultValue) where T : struct
        {
            // Names are matched with case. An unknown name throws ArgumentException and so gives
            // the default.
            return Read(key, defaultValue, s => (T)Enum.Parse(typeof(T), s));
        }

        private void Write(string key, object value)
        {
            lock (_values)
            {
                // A null string is stored as empty, so it reads back as "" rather than as the
                // default.
                _values[key] = Convert.ToString(value, CultureInfo.InvariantCulture);
                Save();
            }
        }

        /// <summary>
        /// A missing or unreadable value gives the default.
        /// </summary>
        private T Read<T>(string key, T defaultValue, Func<string, T> parse)
        {
            string text;
            // Only the lookup is locked; parsing works on the text already taken out.
            lock (_values)
            {
                if (!_values.TryGetValue(key, out text))
                {
                    return defaultValue;
                }
            }
            // FormatException covers bad text, ArgumentException an unknown enum name, and
            // OverflowException a number too large for the type, such as "3000000000" for an int.
            try
            {
                return parse(text);
            }
            catch (FormatException)
            {
                return defaultValue;
            }
            catch (ArgumentException)
            {
                return defaultValue;
            }
            catch (OverflowException)
            {
                return defaultValue;
            }
        }

        private void Save()
        {
            // Rewrites the whole file, and callers hold the lock. An I/O error reaches the caller
            // after the in-memory value has already changed.
            File.WriteAllLines(_path, _values.Select(pair => pair.Key + "=" + pair.Value));
        }
    }
}
