/*
 * Login display status; Ready is the default value.
 */
namespace CameraCompanion.Sites.LogIn
{
    public enum LogInStatus
    {
        Ready,
        ShowErrorMessage,
        InProgress
    }
}
