/*
 * One event entry: its device serial and video source index, timestamp and type, and an editable
 * name, site and seen and highlight flags. It also carries commands to open live view and to mark
 * the entry seen or unseen.
 */
using System;
using System.Windows.Input;
using Telvonex.UI.Mvvm;
using CameraCompanion.NorraRia.Events.Notifications;
using CameraCompanion.EventList.Navigation;
using CameraCompanion.Sites;
using Common;

namespace CameraCompanion.EventList
{
    interface IEventViewModel : IViewModelBase
    {
        SerialNumber SerialNumber { get; }
        string Name { get; set; }
        Site Site { get; set; }
        uint VideoSourceIndex { get; }
        DateTime Timestamp { get; }
        bool IsSeen { get; set; }
        MetadataEventType EventType { get; }
        ICommand GoToLiveViewCommand { get; }
        ICommand MarkAsSeenCommand { get; }
        ICommand MarkAsUnseenCommand { get; }
        bool Highlighted { get; set; }
    }
}
