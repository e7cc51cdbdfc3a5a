/*
 * Wraps an ExportFormat so it can be stored as XML. The format is written and read as a string
 * element, while code uses the typed property. Both directions go through the two private switch
 * methods, so the string values are fixed to the Asf and Mp4 names.
 */
using System;
using System.Xml.Serialization;
using Telvonex.Core.Contracts;

namespace CameraCompanion.Recordings.Export.Private.RecordingExport
{
    [Serializable, XmlRoot("ExportFormat")]
    public class ExportFormatSerializable
    {
        /// <summary>
        /// nameof yields the enum member's name, so the stored text is exactly "Asf" or "Mp4" and
        /// stays in step if the members are renamed.
        /// </summary>
        private const string Asf = nameof(ExportFormat.Asf);
        private const string Mp4 = nameof(ExportFormat.Mp4);

        private ExportFormat exportFormat;

        /// <summary>
        /// Only this string form is serialized, and the setter parses it at once, so XML holding
        /// any other text fails during deserialization rather than later.
        /// </summary>
        [XmlElement("ExportFormatString")]
        public string ExportFormatString
        {
            get { return ToString(exportFormat); }
            set { exportFormat = ToExportFormat(value); }
        }

        [XmlIgnore]
        internal ExportFormat ExportFormat
        {
            get { return exportFormat; }
            set { exportFormat = value; }
        }

        private static ExportFormat ToExportFormat(string format)
        {
            switch (format)
            {
                case Asf:
                    return ExportFormat.Asf;
                case Mp4:
                    return ExportFormat.Mp4;
                default:
                    // Matching is exact and case-sensitive, so "mp4" is not accepted and throws
                    // like any unknown value.
                    throw Asserter.FailException($"Failed to convert string to export format: {format}");
            }
        }

        private static string ToString(ExportFormat format)
        {
            switch (format)
            {
                case ExportFormat.Asf:
                    return Asf;
                case ExportFormat.Mp4:
                    return Mp4;
                default:
                    throw Asserter.FailException($"Failed to convert export format to string: {format.ToString()}");
            }
        }
    }
}
