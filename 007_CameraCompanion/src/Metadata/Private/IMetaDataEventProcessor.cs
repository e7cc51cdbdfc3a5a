/*
 * Declares handling of one parsed metadata event at a time.
 */
namespace CameraCompanion.Metadata.Private
{
    internal interface IMetaDataEventProcessor
    {
        void ProcessEvent(MetadataEvent metadataEvent);
    }
}
