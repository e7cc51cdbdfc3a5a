/*
 * Code-behind for the sign-in view; its only logic moves keyboard focus into the embedded browser.
 */
using CefSharp.Wpf;
using System.Windows.Controls;
using System.Windows.Input;

namespace CameraCompanion.ConnectSignIn
{
    public partial class SignInControl : UserControl
    {
        public SignInControl()
        {
            InitializeComponent();
        }

        private void WebBrowser_IsVisibleChanged(object sender, System.Windows.DependencyPropertyChangedEventArgs e)
        {
            // IsVisibleChanged also fires when the browser is hidden, so focus is taken only once
            // it is visible.
            if (sender is ChromiumWebBrowser webBrowser && webBrowser.Visibility == System.Windows.Visibility.Visible)
            {
                Keyboard.Focus(webBrowser);
            }
        }
    }
}
