/*
 * Window view model for the split full-screen view. It raises FullscreenEvent and exposes the
 * split grid, commands for showing the split and toggling sequence mode, and loaded and
 * in-sequence flags.
 */
using System;
using System.Windows.Input;
using Telvonex.UI.Mvvm;

namespace CameraCompanion.LiveView.FullScreen.Split
{
    internal interface ISplitViewWindowViewModel : IWindowViewModelBase
    {
        event EventHandler<FullScreenEventArgs> FullscreenEvent;

        ISplitControlViewModel SplitControlViewModel { get; }

        ICommand ShowSplitCommand { get; }

        ICommand ToggleShowSequenceCommand { get; }

        bool IsLoaded { get; }

        bool IsInSequence { get; set; }
    }
}
