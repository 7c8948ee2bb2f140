/*
 * Turns an enum value into display text by looking up a resource key built from the enum's type
 * name and value name, falling back to the key itself.
 */
namespace Brilavel.EsuControl.Core.ViewModel
{
    using Brilavel.CrossMvvm.Core.ViewModel;
    using System;

    public static class EnumLocalization
    {
        public static string ToLocalizedString(this Enum value)
        {
            if (value == null)
            {
                return string.Empty;
            }

            return LocalizeString(BuildEnumValueIdentifier(value));
        }

        private static string BuildEnumValueIdentifier(Enum value)
        {
            // For OutletMode.Legacy the key is Enum_OutletMode_Legacy, so renaming an enum or
            // member changes the key its resource must use.
            return string.Format("Enum_{0}_{1}", value.GetType().Name, value);
        }

        private static string LocalizeString(string str)
        {
            var result = StringResources.ResourceManager.GetString(str);

            // A missing or empty resource yields the raw key rather than an empty string.
            return string.IsNullOrEmpty(result) ? str : result;
        }
    }
}
