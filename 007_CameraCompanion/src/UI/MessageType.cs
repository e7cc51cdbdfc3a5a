/*
 * Message kinds, from custom through information and warning to error.
 */
namespace CameraCompanion.UI
{
    public enum MessageType
    {
        Custom,
        Information,
        Warning,
        Error
    }
}
