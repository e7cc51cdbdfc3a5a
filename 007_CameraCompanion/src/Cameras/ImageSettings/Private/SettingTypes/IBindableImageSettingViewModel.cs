/*
 * Exposes a view model's current setting as name-value pairs, the same form the persister and
 * applier take.
 */
using System.Collections.Specialized;

namespace CameraCompanion.Cameras.ImageSettings.Private.SettingTypes
{
    internal interface IBindableImageSettingViewModel
    {
        NameValueCollection GetCurrentSettingCollection();
    }
}
