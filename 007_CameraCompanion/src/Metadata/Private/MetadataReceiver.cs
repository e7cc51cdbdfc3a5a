/*
 * Acts as a media filter that drops any frame that is not metadata, parses the frame bytes as XML,
 * and passes the resulting event to every registered processor. Start and Stop do nothing, so the
 * receiver keeps no per-stream state.
 */
using Telvonex.Core.Logging;
using Telvonex.MediaStreaming;
using Common;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Linq;

namespace CameraCompanion.Metadata.Private
{
    internal class MetadataReceiver : IMetadataReceiver
    {
        private readonly SerialNumber serial;
        private readonly IMetadataEventParser metadataEventParser;
        private readonly System.Collections.Generic.IEnumerable<IMetaDataEventProcessor> eventProcessors;

        public MetadataReceiver(SerialNumber serial, IMetadataEventParser metadataEventParser, System.Collections.Generic.IEnumerable<IMetaDataEventProcessor> eventProcessors)
        {
            this.serial = serial;
            this.metadataEventParser = metadataEventParser;
            this.eventProcessors = eventProcessors;
        }

        public void Start()
        {
        }

        public FilterInfo GetFilterInfo() => new FilterInfo(GetType().Name, GetHashCode());

        public void Stop()
        {
        }

        public void Write(MediaFrame mediaFrame)
        {
            if (mediaFrame.MajorFormat != MajorFormat.Metadata)
            {
                return;
            }

            XDocument document;

            try
            {
                // Bytes are decoded as ASCII, so any byte above 127 becomes a question mark before
                // parsing. Malformed XML is logged and the frame is dropped.
                document = XDocument.Parse(Encoding.ASCII.GetString(mediaFrame.GetData()));
            }
            catch (XmlException ex)
            {
                Log.Warn($"Failed to parse media frame xml data. {ex.Message}");
                return;
            }

            // The document is turned back into text because the parser takes a string and parses
            // it again.
            var metadataEvents = metadataEventParser.ParseDocument(document.ToString(), serial);
            if (!metadataEvents.Any())
            {
                return;
            }

            foreach (var eventProcessor in eventProcessors)
            {
                // Only the first event is dispatched. Processors run one after another on the
                // calling thread, so an exception in one stops the rest for this frame.
                eventProcessor.ProcessEvent(metadataEvents[0]);
            }
        }
    }
}
