/*
 * One-way binding converter from a UserAccessLevel to its localized display text.
 */
using System;
using System.Globalization;
using CameraCompanion.Common.UI.Converters;
using CameraCompanion.Properties;
using CameraCompanion.Sites.Access.User;

namespace CameraCompanion.Sites.UserAccess.Private
{
    internal class UserAccessLevelToStringConverter : OneWayValueConverter
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {

            // A value that is not a UserAccessLevel becomes null, and GetValueOrDefault turns it
            // into the enum's zero value, so it maps to whichever case that is. An undefined
            // numeric value returns Binding.DoNothing, which leaves the binding target unchanged.
            switch ((value as UserAccessLevel?).GetValueOrDefault())
            {
                case UserAccessLevel.Viewer:
                    return Resources.UserAccessLevel_Viewer;
                case UserAccessLevel.Operator:
                    return Resources.UserAccessLevel_Operator;
                case UserAccessLevel.Administrator:
                    return Resources.UserAccessLevel_Administrator;
                case UserAccessLevel.Unknown:
                    return Resources.UserAccessLevel_Unknown;
                default:
                    return System.Windows.Data.Binding.DoNothing;
            }

        }
    }
}
