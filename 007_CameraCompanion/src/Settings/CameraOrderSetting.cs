/*
 * Stores the user's camera ordering as a per-user, per-site list of strings that starts empty.
 */
using Common.Settings;
using CameraCompanion.Cameras.CameraSortOrder;

namespace CameraCompanion.Settings
{
    internal class CameraOrderSetting : UserSiteSetting<SerializableList<string>>, ICameraOrderSetting
    {
        public CameraOrderSetting() : base(new SerializableList<string>())
        {
        }
    }
}
