/*
 * Shows a browser dialog configured by the given parameters.
 */
namespace CameraCompanion.Common.BrowserDialog
{
    internal interface IShowBrowserDialogService
    {
        void Show(BrowserDialogParameters parameters);
    }
}
