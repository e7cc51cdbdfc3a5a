using System;
using System.Windows.Input;

namespace CameraCompanion.LiveView.FullScreen.Split
{
    internal interface ISplitViewWindowViewModel
    {
        event EventHandler<FullScreenEventArgs> FullscreenEvent;

        ISplitControlViewModel SplitControlViewModel { get; }

        ICommand ShowSplitCommand { get; }

        ICommand ToggleShowSequenceCommand { get; }

        bool IsLoaded { get; }

        bool IsInSequence { get; set; }
    }
}
