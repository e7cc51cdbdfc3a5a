namespace Common.Platform
{
    /// <summary>
    /// The SystemParametersInfo actions that read and set whether the screen saver is active.
    /// </summary>
    public enum ScreenSaverParameters : uint
    {
        GetScreenSaverActive = 0x0010,

        SetScreenSaverActive = 0x0011
    }
}
