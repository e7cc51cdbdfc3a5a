/*
 * Pairs a target URI with a callback that cancels the pending navigation to it.
 */
using System;

namespace CameraCompanion.ConnectSignIn.Private
{
    internal class NavigatingData
    {
        public NavigatingData(Uri uri, Action cancelNavigate)
        {
            Uri = uri;
            CancelNavigate = cancelNavigate;
        }

        public Uri Uri { get; }

        public Action CancelNavigate { get; }
    }
}
