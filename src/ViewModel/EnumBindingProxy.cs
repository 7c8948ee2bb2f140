/*
 * Pairs an enum's values with display strings for list binding, and keeps SelectedIndex and Value
 * in step, so that setting either one updates the other and raises PropertyChanged for each
 * property that changed. The constructor builds parallel value and string lists in Enum.GetValues
 * order, plus a map from each value to its position, and then selects the first entry.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace Brilavel.EsuControl.Core.ViewModel
{
    public class EnumBindingProxy<TEnum> : INotifyPropertyChanged where TEnum : struct
    {
        /// <summary>
        /// Maps each enum value to its list position; when two members share a value, the later
        /// position wins.
        /// </summary>
        private readonly Dictionary<TEnum, int> _enumPositionMapping;
        private readonly IList<TEnum> _enumValues;
        private readonly IList<String> _stringValues;

        private TEnum _value;
        private int _selectedIndex;

        public EnumBindingProxy(Func<TEnum, string> conversion)
        {
            if (conversion == null)
            {
                throw new ArgumentNullException("conversion");
            }
            var typeInfo = typeof(TEnum).GetTypeInfo();
            if (!typeInfo.IsEnum)
            {
                throw new ArgumentException("TEnum is not an enum.");
            }    

            _enumPositionMapping = new Dictionary<TEnum, int>();

            _enumValues = new List<TEnum>();
            _stringValues = new List<string>();

            Array enumValues = Enum.GetValues(typeof(TEnum));
            foreach (var value in enumValues)
            {
                TEnum enumValue = (TEnum)value;
                string stringValue = conversion.Invoke(enumValue);

                // The count before adding equals the index the new entries will get, so the first
                // value maps to 0 and the second to 1.
                _enumPositionMapping[enumValue] = _stringValues.Count;

                _enumValues.Add(enumValue);
                _stringValues.Add(stringValue);
            }

            // set first entry as default value
            SelectedIndex = 0;
            // SelectedIndex is already 0, so the line above raises nothing; this assignment sets
            // Value to the first member and reconciles the index back to 0. An enum with no
            // members makes this indexer throw.
            Value = _enumValues[SelectedIndex];
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public IList<string> EnumStringItems
        {
            get
            {
                return _stringValues;
            }
        }

        public int SelectedIndex
        {
            get
            {
                return _selectedIndex;
            }
            set
            {
                if (_selectedIndex != value)
                {
                    _selectedIndex = value;
                    RaisePropertyChanged();

                    // An out-of-range index is stored and announced, but Value stays unchanged.
                    if (_selectedIndex >= 0 && _selectedIndex < _enumValues.Count)
                    {
                        Value = _enumValues[_selectedIndex];
                    }
                }
            }
        }

        public TEnum Value
        {
            get
            {
                return _value;
            }
            // The index lookup throws KeyNotFoundException for a value with no named member.
            // Selecting index 2 sets Value to the third member, whose setter then sets
            // SelectedIndex to 2 again; that is unchanged, so the recursion ends.
            set
            {
                if (!_value.Equals(value))
                {
                    _value = value;
                    RaisePropertyChanged();
                }
                // always reconcile index
                SelectedIndex = _enumPositionMapping[_value];
            }
        }

        private void RaisePropertyChanged([CallerMemberName] string propertyName = "")
        {
            // The handler is copied first, so an unsubscribe between the check and the call cannot
            // leave it null.
            var handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
