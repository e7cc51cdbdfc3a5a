using System.Windows.Input;
using CameraCompanion.LiveView.FullScreen.Split.Private;
using Microsoft.Win32;

namespace CameraCompanion.LiveView.FullScreen.Split
{
    internal interface ISplitViewWindowViewModel
    {
        ISplitControlViewModel SplitControlViewModel { get; }

        ICommand ToggleShowSequenceCommand { get; }

        bool IsInSequence { get; set; }
    }
}
