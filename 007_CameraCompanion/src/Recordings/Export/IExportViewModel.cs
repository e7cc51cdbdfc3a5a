/*
 * View model for selecting a time span on the recordings timeline and exporting it. Two markers
 * are tracked both as positions and as pixel positions. Each marker has its own left and right
 * step commands, and there are zoom bounds and visibility flags for markers lying outside the
 * shown range. Export items register and unregister through Add and Remove, and a change of
 * selection is reported through SelectedExportItemChanged.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using Telvonex.UI.Mvvm;
using CameraCompanion.Recordings.Timeline;

namespace CameraCompanion.Recordings.Export
{
    internal interface IExportViewModel : IViewModelBase, INotifyPropertyChanged
    {
        /// <summary>
        /// ExportCommand is a RelayCommandAsync rather than a plain ICommand like the other
        /// commands, so export runs as an asynchronous command.
        /// </summary>
        RelayCommandAsync ExportCommand { get; }

        bool IsExportModeEnabled { get; set; }

        bool CanEnterExportMode { get; }

        Visibility ExportControlVisibility { get; }

        DateTime ZoomStart { get; set; }

        DateTime ZoomEnd { get; set; }

        Visibility LeftOutsideIndicatorVisibility { get; }

        Visibility RightOutsideIndicatorVisibility { get; }

        Visibility BothMarkersOutsideVisibility { get; }

        string SelectedCameraName { get; }

        double FirstMarkerPosition { get; set; }

        double SecondMarkerPosition { get; set; }

        string ExportTimeText { get; }

        bool IsPositionSwitched { get; }

        DateTimeInterval DateTimeInterval { get; set; }

        TimeSpan MarkerWidth { get; set; }

        double FirstMarkerPixelPosition { get; set; }

        double SecondMarkerPixelPosition { get; set; }

        double ExportAreaWidth { get; }

        ICommand CloseExportModeCommand { get; }
        ICommand SaveCommand { get; }

        ICommand FirstLeftCommand { get; }

        ICommand FirstRightCommand { get; }

        ICommand SecondLeftCommand { get; }

        ICommand SecondRightCommand { get; }

        bool IsSmallExportArea { get; }

        string SaveRecordingsButtonToolTipText { get; }

        string SaveInformationMessage { get; }

        double TimelineWidthInPixels { get; set; }

        double RightMarkerPixelPosition { get; }

        double LeftMarkerPixelPosition { get; }

        string SaveRecordingsContextMenuButtonText { get; }
        string ExportInputGestureText { get; }
        bool IsExportToExternalChosen { get; set; }

        void AddExportItem(IExportItem itemViewModel);
        void RemoveExportItem(IExportItem itemViewModel);
        void SelectedExportItemChanged(IExportItem itemViewModel);
    }
}
