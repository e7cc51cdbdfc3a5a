/*
 * Decides whether a discovered device is hidden by serial number. An empty filter list hides
 * nothing, while a non-empty one hides every serial not in it. The setting is read again on each
 * call.
 */
using System.Linq;
using Telvonex.Core.DependencyInjection;
using Common;

namespace CameraCompanion.SetupWizard.Discovery.SerialFilter.Private
{
    [SingleInstance]
    internal class SerialNumberFilter : ISerialNumberFilter
    {
        private readonly ISerialNumberFilterListSetting serialNumberFilterListSetting;

        public SerialNumberFilter(ISerialNumberFilterListSetting serialNumberFilterListSetting)
        {
            this.serialNumberFilterListSetting = serialNumberFilterListSetting;
        }

        public bool IsFiltered(SerialNumber serialNumber)
        {
            if (serialNumberFilterListSetting.Value.List.Any() == false) return false;

            // The serial number is cast to string and matched against the list entries as they
            // stand.
            return serialNumberFilterListSetting.Value.List.Contains((string)serialNumber) == false;
        }
    }
}
