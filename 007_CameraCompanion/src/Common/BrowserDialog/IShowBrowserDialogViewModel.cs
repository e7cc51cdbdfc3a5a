using System;
using System.Windows;
using Telvonex.Core.Contracts;
using Telvonex.UI.Mvvm;

namespace CameraCompanion.Common.BrowserDialog
{
    internal interface IShowBrowserDialogViewModel
    {
        string Title { get; }

        Uri Path { get; }

        Func<CefSharp.IAuthCallback, bool> CredentialHandler { get; }

        bool UseDefaultBrowserPopups { get; }
    }
}
