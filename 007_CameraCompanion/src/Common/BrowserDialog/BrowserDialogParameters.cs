/*
 * Carries the settings for one browser dialog: a window title, the address to open, the credential
 * used for login prompts, and whether pop-ups go to the default browser. The constructor checks
 * the values once, and they cannot change afterwards.
 */
using System;
using System.Net;
using Telvonex.Core.Contracts;

namespace CameraCompanion.Common.BrowserDialog
{
    internal class BrowserDialogParameters
    {
        public BrowserDialogParameters(string title, Uri path, NetworkCredential credential, bool useDefaultBrowserPopups = false)
        {
            Parameter.RequiresNotNullOrWhiteSpace(title, nameof(title));
            Parameter.RequiresNotNull(path, nameof(path));
            Parameter.RequiresNotNull(credential, nameof(credential));
            
            Title = title;
            Path = path;
            Credential = credential;
            UseDefaultBrowserPopups = useDefaultBrowserPopups;
        }
        
        public string Title { get; }
        public Uri Path { get; }
        public NetworkCredential Credential { get; }
        public bool UseDefaultBrowserPopups { get; }
    }
}
