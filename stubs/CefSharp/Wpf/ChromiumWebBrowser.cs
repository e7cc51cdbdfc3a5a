// Stand-in for CefSharp's WPF browser control: it shows no page. It keeps the handlers it is given
// and loads each address it is given through PageLoader, which tells the request handler of the
// requests, redirects and loads; it raises no frame events.
using System;
using System.Windows.Controls;

namespace CefSharp.Wpf
{
    public class ChromiumWebBrowser : Control, IWebBrowser
    {
        private string address;

        public string Address
        {
            get => this.address;
            set
            {
                this.address = value;
                _ = PageLoader.LoadAsync(this, RequestHandler, value);
            }
        }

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
