/*
 * Dialog view model that exposes the title, address and pop-up setting copied from
 * BrowserDialogParameters. It also provides a handler that answers the embedded browser's
 * authentication requests with the stored credential. Help is hidden, and ShowHelp does nothing.
 */
using System;
using System.Windows;
using Telvonex.Core.Contracts;
using Telvonex.UI.Mvvm;

namespace CameraCompanion.Common.BrowserDialog.Private
{
    internal class ShowBrowserDialogViewModel : ExtendedDialogViewModelBase, IShowBrowserDialogViewModel
    {
        public ShowBrowserDialogViewModel(BrowserDialogParameters parameters)
        {
            Parameter.RequiresNotNull(parameters, nameof(parameters));
            
            Title = parameters.Title;
            Path = parameters.Path;
            UseDefaultBrowserPopups = parameters.UseDefaultBrowserPopups;
            
            // The lambda keeps a reference to parameters, so the user name and password are read
            // when a challenge arrives. Every challenge gets the same credential, and returning
            // true tells the browser the request is being handled through the callback.
            CredentialHandler = callback =>
            {
                callback.Continue(parameters.Credential.UserName, parameters.Credential.Password);
                return true;
            };
        }

        public override Visibility HelpVisibility => Visibility.Collapsed;
        public string Title { get; }
        public Uri Path { get; }
        public Func<CefSharp.IAuthCallback, bool> CredentialHandler { get; }
        public bool UseDefaultBrowserPopups { get; }

        protected override void ShowHelp()
        {
            return;
        }
    }
}
