using System;
using CameraCompanion.ApplicationStartup.AutoStart;
using Common.Help;
using Common.Mvvm.Composite;
using Microsoft.Win32;
using Telvonex.UI.Mvvm;

namespace CameraCompanion.LiveView
{
    internal interface ILiveViewControlViewModel : IViewModelBase
    {
        event EventHandler? SplitViewOpened;

        HelpId HelpId { get; }

        IMainVideoControlViewModel? VideoControlViewModel { get; }

        bool IsHighQualitySelected { get; set; }

        bool CanTakeSnapshot { get; }

        string TrackName { get; }
    }
}
