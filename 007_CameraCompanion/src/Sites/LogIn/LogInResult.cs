namespace CameraCompanion.Sites.LogIn
{
    public enum LogInResult
    {
        Ok,
        Failed, // e.g. no internet connection
        Canceled
    }
}
