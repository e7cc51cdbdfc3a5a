/*
 * Decides whether the search status banner is shown for a SchedulerResult, using the same four
 * failure results that get text in SchedulerResultToStatusTextConverter.
 */
using System.Windows;
using CameraCompanion.Common.UI.Converters;
using CameraCompanion.Recordings.Playback;

namespace CameraCompanion.Recordings.Timeline.Private.Converters
{
    internal class SchedulerResultToVisibilityConverter : OneWayValueConverter
    {
        public override object Convert(object value, System.Type targetType, object parameter,
            System.Globalization.CultureInfo culture)
        {
            // A null or non-SchedulerResult input falls back to the enum value 0 rather than
            // throwing.
            var schedulerResult = (SchedulerResult) (value is SchedulerResult ? (SchedulerResult) value : 0);

            Visibility bannerVisibility;
            switch (schedulerResult)
            {
                case SchedulerResult.NoContact:
                case SchedulerResult.VapixError:
                case SchedulerResult.InvalidCredentials:
                case SchedulerResult.Incapable:
                    bannerVisibility = Visibility.Visible;
                    break;
                // Non-failure results and any unlisted value collapse the banner, so it takes no
                // layout space.
                case SchedulerResult.None:
                case SchedulerResult.RecordingsFound:
                case SchedulerResult.Canceled:
                case SchedulerResult.NoRecordingsFound:
                default:
                    bannerVisibility = Visibility.Collapsed;
                    break;
            }

            return bannerVisibility;
        }
    }
}
