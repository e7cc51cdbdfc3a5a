/*
 * Contract for the command opening a device's web page; declares no members.
 */
namespace CameraCompanion.Configuration.WebPage.Private
{
    internal interface IOpenDeviceWebPageCommand
    {
    }
}
