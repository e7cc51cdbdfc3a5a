/*
 * Kinds of custom action; Unknown is first and so the default.
 */
namespace CameraCompanion.LiveView.CustomActions.Private
{
    enum CustomActionType
    {
        Unknown,
        Fixed,
        Unlimited
    }
}
