/*
 * Marks one configuration item as selected and answers whether a given item is the selected one.
 */
namespace CameraCompanion.Configuration.Private
{
    /// <summary>
    /// Implemented by SelectedConfigurationItemService.
    /// </summary>
    internal interface ISelectedConfigurationItemService
    {
        void SetSelected(IConfigurationItem configurationItem);

        bool IsSelected(IConfigurationItem configurationItem);
    }
}
