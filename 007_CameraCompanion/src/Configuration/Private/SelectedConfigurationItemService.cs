/*
 * Holds the single selected configuration item for the whole process. IsSelected compares through
 * the static Equals, so before any SetSelected call it returns true only for null.
 */
using Telvonex.Core.DependencyInjection;

namespace CameraCompanion.Configuration.Private
{
    [SingleInstance]
    internal class SelectedConfigurationItemService : ISelectedConfigurationItemService
    {
        private IConfigurationItem selectedConfigurationItem;

        public void SetSelected(IConfigurationItem configurationItem)
        {
            selectedConfigurationItem = configurationItem;
        }

        public bool IsSelected(IConfigurationItem configurationItem)
        {
            return Equals(selectedConfigurationItem, configurationItem);
        }
    }
}
