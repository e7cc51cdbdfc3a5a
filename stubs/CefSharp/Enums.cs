// Stand-in for CefSharp's enumerations, with the values the program uses and their neighbours.
using System;

namespace CefSharp
{
    public enum WindowOpenDisposition
    {
        Unknown,
        CurrentTab,
        NewForegroundTab,
        NewBackgroundTab,
        NewPopup,
        NewWindow
    }

    [Flags]
    public enum TransitionType : uint
    {
        LinkClicked = 0,
        Explicit = 1,
        FormSubmit = 7,
        ForwardBackFlag = 0x01000000
    }

    public enum CefReturnValue
    {
        Cancel,
        Continue,
        ContinueAsync
    }

    public enum UrlRequestStatus
    {
        Unknown,
        Success,
        IoPending,
        Canceled,
        Failed
    }

    public enum ResourceType
    {
        MainFrame,
        SubFrame,
        Stylesheet,
        Script,
        Image,
        FontResource,
        SubResource,
        /// <summary>
        /// Xhr is 7 in this stub. In CefSharp it is 13, because other resource types that this stub
        /// omits come before it.
        /// </summary>
        Xhr
    }

    public enum CefErrorCode
    {
        None = 0,
        Failed = -2,
        CertCommonNameInvalid = -200
    }

    public enum CefTerminationStatus
    {
        AbnormalTermination,
        ProcessWasKilled,
        ProcessCrashed
    }
}
