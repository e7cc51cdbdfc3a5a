/*
 * Says whether a serial-number filter list is set. The list is read once, in the constructor, so
 * later changes to the setting don't reach an existing instance.
 */
using System.Linq;

namespace CameraCompanion.SetupWizard.Discovery.SerialFilter.Private
{
    internal class CheckFilteringService : ICheckFilteringService
    {
        private readonly bool isUsingSerialNumberFilter;

        public CheckFilteringService(ISerialNumberFilterListSetting serialNumberFilterListSetting)
        {
            isUsingSerialNumberFilter = serialNumberFilterListSetting.Value.List.Any();
        }

        public bool IsUsingSerialNumberFilter()
        {
            return isUsingSerialNumberFilter;
        }
    }
}
