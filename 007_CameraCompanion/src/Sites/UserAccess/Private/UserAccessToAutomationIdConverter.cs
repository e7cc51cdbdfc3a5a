/*
 * One-way converter that maps a UserAccessLevel to a fixed, untranslated automation id string.
 */
using System;
using System.Globalization;
using CameraCompanion.Common.UI.Converters;
using CameraCompanion.Sites.Access.User;

namespace CameraCompanion.Sites.UserAccess.Private
{
    internal class UserAccessToAutomationIdConverter : OneWayValueConverter
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Values that are not a UserAccessLevel, and enum values not listed below, fall
            // through to Binding.DoNothing, so the bound target keeps its current value.
            if (value is UserAccessLevel)
            {
                switch ((UserAccessLevel)value)
                {
                    case UserAccessLevel.Unknown:
                        return "user_access_level_unknown";
                    case UserAccessLevel.Viewer:
                        return "user_access_level_viewer";
                    case UserAccessLevel.Operator:
                        return "user_access_level_operator";
                    case UserAccessLevel.Administrator:
                        return "user_access_level_admin";
                }

            }

            return System.Windows.Data.Binding.DoNothing;
        }
    }
}
