using CefSharp;

namespace CameraCompanion.Common.UI.Behaviors.ChromiumBehaviors
{
    /// <summary>
    /// The program's handler of the embedded browser's popups.
    /// </summary>
    internal interface ICustomLifeSpanHandler : ILifeSpanHandler
    {
    }
}
