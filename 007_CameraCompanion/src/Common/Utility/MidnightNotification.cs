/*
 * Empty payload type; receiving an instance is itself the midnight signal.
 */
namespace CameraCompanion.Common.Utility
{
    /// <summary>
    ///     Observable object holder for the MidnightOccured notification.
    /// </summary>
    internal class MidnightNotification
    {
        public MidnightNotification()
        {
        }
    }
}
