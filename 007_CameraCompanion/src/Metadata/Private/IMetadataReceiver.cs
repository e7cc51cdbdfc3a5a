/*
 * Write filter that takes media frames; it adds no members to IWriteFilter.
 */
using Telvonex.MediaStreaming;

namespace CameraCompanion.Metadata.Private
{
    internal interface IMetadataReceiver : IWriteFilter<MediaFrame>
    {
    }
}
