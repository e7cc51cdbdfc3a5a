using NorraRia.Event;

namespace CameraCompanion.NorraRia.Events.Private
{
    /// <summary>
    /// Handles the cloud events it is concerned with; the event receiver hands every event to each processor.
    /// </summary>
    internal interface IConnectEventProcessor
    {
        void Process(EventDto eventDto);
    }
}
