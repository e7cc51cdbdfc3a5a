// Stand-in for CefSharp's browser, request and callback contracts, holding the members the
// program's handlers implement or call.
using System;
using System.Collections.Specialized;

namespace CefSharp
{
    public interface IWebBrowser : IDisposable
    {
        bool Focus();
    }

    public interface IBrowser
    {
    }

    public interface IFrame
    {
        bool IsMain { get; }
    }

    public interface IRequest
    {
        /// <summary>
        /// Url is read-only here, whereas CefSharp's IRequest also lets a handler set it.
        /// </summary>
        string Url { get; }
        TransitionType TransitionType { get; }
        ResourceType ResourceType { get; }
    }

    public interface IResponse
    {
        NameValueCollection Headers { get; }
        int StatusCode { get; }
    }

    public interface IPopupFeatures
    {
    }

    public interface IWindowInfo
    {
    }

    public interface IBrowserSettings
    {
    }

    public interface ISslInfo
    {
    }

    public interface IResourceHandler
    {
    }

    public interface IResponseFilter
    {
    }

    public interface IAuthCallback : IDisposable
    {
        bool IsDisposed { get; }

        void Continue(string username, string password);

        void Cancel();
    }

    public interface IRequestCallback : IDisposable
    {
        bool IsDisposed { get; }
    }

    public interface ISelectClientCertificateCallback : IDisposable
    {
        bool IsDisposed { get; }
    }

    public class FrameLoadEndEventArgs : EventArgs
    {
        public FrameLoadEndEventArgs(IBrowser browser, IFrame frame, int httpStatusCode)
        {
            Browser = browser;
            Frame = frame;
            HttpStatusCode = httpStatusCode;
        }

        public IBrowser Browser { get; }
        public IFrame Frame { get; }
        public int HttpStatusCode { get; }
    }
}
