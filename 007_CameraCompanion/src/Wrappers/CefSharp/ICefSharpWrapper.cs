/*
 * Puts clearing all CefSharp browser cookies behind one awaitable method.
 */
namespace CameraCompanion.Wrappers.CefSharp
{
    using System.Threading.Tasks;

    public interface ICefSharpWrapper
    {
        Task ClearAllCookiesAsync();
    }
}
