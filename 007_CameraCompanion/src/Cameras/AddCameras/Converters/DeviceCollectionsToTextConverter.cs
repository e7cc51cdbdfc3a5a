/*
 * Turns two bound values, a count and the item collection, into status text for the add-devices
 * page. The selected-count sentence is always written; a second one about selected but unshown
 * devices follows only when the count differs.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Windows.Data;
using CameraCompanion.Cameras.AddCameras.Items;
using CameraCompanion.Common.UI.Converters;
using CameraCompanion.Properties;
using Telvonex.UI.Mvvm.ConcurrentCollection;

namespace CameraCompanion.Cameras.AddCameras.Converters
{
    internal sealed class DeviceCollectionsToTextConverter : OneWayMultiValueConverter
    {
        private const char Space = ' ';

        public override object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // Wrong arity or types yield Binding.DoNothing, so the target keeps its current text.
            if (values.Length != 2
                || !int.TryParse(values[0].ToString(), out var parsedValue)
                || !(values[1] is IConcurrentObservableCollection<IItemViewModel> items))
            {
                return Binding.DoNothing;
            }

            var totalSelected = items.Count(i => i.IsSelected);
            var sb = new StringBuilder();

            sb.Append(Resources.AddDevicesWizardPage_Devices_Selected.FormatUI(totalSelected));

            // Example: 5 selected items against a count of 3 appends the second sentence with 2.
            if (parsedValue != totalSelected)
            {
                sb.Append(Space);
                sb.Append(Resources.AddDevicesWizardPage_Not_Shown_Devices_Selected.FormatUI(
                    totalSelected - parsedValue));
            }

            return sb.ToString();
        }
    }
}
