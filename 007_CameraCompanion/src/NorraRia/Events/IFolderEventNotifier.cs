using System;
using System.Linq;
using System.Reactive.Subjects;
using System.Threading.Tasks;
using NorraRia.Event;
using NorraRia.Event.Folder;
using Telvonex.Core;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using CameraCompanion.NorraRia.Events.Notifications;
using CameraCompanion.Wrappers.Connect.Folders;

namespace CameraCompanion.NorraRia.Events
{
    internal interface IFolderEventNotifier : IDisposable
    {
        IObservable<FolderEventNotification> FolderEvent { get; }
    }
}
