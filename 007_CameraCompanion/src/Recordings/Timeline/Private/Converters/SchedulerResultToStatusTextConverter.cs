/*
 * Turns a SchedulerResult into the status text shown for a recording search: a localized message
 * for the four failure results and empty text for everything else.
 */
using CameraCompanion.Common.UI.Converters;
using CameraCompanion.Properties;
using CameraCompanion.Recordings.Playback;
using System.Globalization;

namespace CameraCompanion.Recordings.Timeline.Private.Converters
{
    internal class SchedulerResultToStatusTextConverter : OneWayValueConverter
    {
        public override object Convert(object value, System.Type targetType, object parameter, CultureInfo culture)
        {
            // A null or non-SchedulerResult value is not cast directly but replaced by the enum
            // value 0, so the binding does not throw here.
            var schedulerResult = (SchedulerResult)(value is SchedulerResult ? (SchedulerResult)value : 0);

            string text;

            // Only NoContact, VapixError, InvalidCredentials and Incapable yield text, and
            // VapixError maps to the failed message. Results that are not errors, and any unlisted
            // value, give an empty string.
            switch (schedulerResult)
            {
                case SchedulerResult.NoContact:
                    text = Resources.SearchStatus_NoContact;
                    break;
                case SchedulerResult.VapixError:
                    text = Resources.SearchStatus_Failed;
                    break;
                case SchedulerResult.InvalidCredentials:
                    text = Resources.SearchStatus_InvalidCredentials;
                    break;
                case SchedulerResult.Incapable:
                    text = Resources.SearchStatus_Incapable;
                    break;
                case SchedulerResult.None:
                    text = string.Empty;
                    break;
                case SchedulerResult.RecordingsFound:
                    text = string.Empty;
                    break;
                case SchedulerResult.Canceled:
                    text = string.Empty;
                    break;
                case SchedulerResult.NoRecordingsFound:
                    text = string.Empty;
                    break;
                default:
                    text = string.Empty;
                    break;
            }

            return text;
        }
    }
}
