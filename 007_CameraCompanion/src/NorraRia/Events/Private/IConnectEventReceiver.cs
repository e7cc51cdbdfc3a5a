/*
 * Accepts a batch of EventDto items for processing; the call is synchronous and returns nothing to
 * the caller.
 */
using System.Collections.Generic;
using NorraRia.Event;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;

namespace CameraCompanion.NorraRia.Events.Private
{
    /// <summary>
    /// Implemented by ConnectEventReceiver.
    /// </summary>
    internal interface IConnectEventReceiver
    {
        void ProcessEventInformation(IEnumerable<EventDto> events);
    }
}
