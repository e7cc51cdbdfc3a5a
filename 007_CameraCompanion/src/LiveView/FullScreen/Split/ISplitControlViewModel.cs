/*
 * View model of the full-screen split grid. It holds an observable collection of items, the
 * current column count and a selected item, plus grid-wide actions and unload handling.
 */
using System.Collections.ObjectModel;
using Telvonex.UI.Mvvm;

namespace CameraCompanion.LiveView.FullScreen.Split
{
    internal interface ISplitControlViewModel : IViewModelBase
    {
        ObservableCollection<ISplitItemControlViewModel> SplitItems { get; }

        uint CurrentColumns { get; }

        ISplitItemControlViewModel SelectedItem { get; set; }

        void ChangeStretchMode(bool isStretching);

        void ChangeStreamQuality();

        void OnUnloaded();
    }
}
