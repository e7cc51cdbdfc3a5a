using CefSharp;

namespace CameraCompanion.Common.UI.Behaviors.ChromiumBehaviors
{
    /// <summary>
    /// The program's handler of the embedded browser's resource\ requests.
    /// </summary>
    internal interface ICustomResourceRequestHandler : IResourceRequestHandler
    {
    }
}
