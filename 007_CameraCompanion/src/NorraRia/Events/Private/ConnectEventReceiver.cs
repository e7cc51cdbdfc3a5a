/*
 * Fans out incoming events to each registered processor. Events are handled in the order given,
 * and for each event every processor runs synchronously before the next event starts. An exception
 * from a processor stops the rest of the batch.
 */
using System.Collections.Generic;
using NorraRia.Event;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;

namespace CameraCompanion.NorraRia.Events.Private
{
    [SingleInstance]
    internal class ConnectEventReceiver : IConnectEventReceiver
    {
        private readonly IEnumerable<IConnectEventProcessor> processors;

        public ConnectEventReceiver(IEnumerable<IConnectEventProcessor> processors)
        {
            this.processors = processors;
        }

        public void ProcessEventInformation(IEnumerable<EventDto> events)
        {
            foreach (var e in events)
            {
                Log.Info($"EventTrace - Processing event: {e}");
                foreach (var processor in processors)
                {
                    processor.Process(e);
                }
            }
        }
    }
}
