/*
 * CefSharp browser life span handler contract that adds no members of its own.
 */
namespace CameraCompanion.Common.UI.Behaviors.ChromiumBehaviors.Private
{
    internal interface ICustomLifeSpanHandler : CefSharp.ILifeSpanHandler
    {
    }
}
