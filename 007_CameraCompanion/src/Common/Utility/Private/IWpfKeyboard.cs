namespace CameraCompanion.Common.Utility.Private
{
    /// <summary>
    /// This class acts as a wrapper around the WPF Keyboard. https://msdn.microsoft.com/en-
    /// us/library/system.windows.input.keyboard%28v=vs.110%29.aspx
    /// </summary>
    internal interface IWpfKeyboard
    {
        void ClearFocus();
    }
}
