// Stand-in for CefSharp's WPF browser control: it shows no page. It keeps the address and handlers
// it is given, never finishes loading and raises no load events.
using System;
using System.Windows.Controls;

namespace CefSharp.Wpf
{
    public class ChromiumWebBrowser : Control, IWebBrowser
    {
        public string Address { get; set; }

        public IRequestHandler RequestHandler { get; set; }

        public ILifeSpanHandler LifeSpanHandler { get; set; }

        /// <summary>
        /// Never true: no browser process runs behind this control.
        /// </summary>
        public bool IsBrowserInitialized => false;

        public bool IsDisposed { get; private set; }

        public IWebBrowser WebBrowser => this;

        public event EventHandler<FrameLoadEndEventArgs> FrameLoadEnd;

        public void Reload(bool ignoreCache)
        {
        }

        bool IWebBrowser.Focus()
        {
            return Focus();
        }

        public void Dispose()
        {
            IsDisposed = true;
        }
    }
}
