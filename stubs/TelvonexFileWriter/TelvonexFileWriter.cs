// Stand-in for the maker's file writer COM server (the component behind AXISFILEWRITERLib): a .NET COM server (comhost, registration-free through TelvonexFileWriter.X.manifest) of the TelvonexFileWriter class; writes exported samples and attributes to a file, in the stand-in's own plain layout (not ASF or MP4).
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using AXISFILEWRITERLib;

namespace TelvonexFileWriterServer
{
    /// <summary>
    /// Writes a header line with the format, then each sample as stream type, time, flags, length
    /// and bytes; at the end the attributes, one per line.
    /// </summary>
    [ComVisible(true)]
    [Guid("FFBCF410-CF16-4391-AB6C-B5613061EDA8")]
    [ClassInterface(ClassInterfaceType.None)]
    public class TelvonexFileWriter : ITelvonexFileWriter, ITelvonexAttributeStore
    {
        private readonly Dictionary<string, object> attributes = new Dictionary<string, object>();
        private BinaryWriter writer;

        public int FileFormat { get; set; }

        public bool AddSignature { get; set; }

        public string SignaturePassword { get; set; }

        public ITelvonexAttributeStore AttributeStore => this;

        public void Set(string name, object value)
        {
            this.attributes[name] = value;
        }

        public void BeginRecord(string filePath, byte[] mediaType)
        {
            if (this.writer != null)
            {
                throw new InvalidOperationException("A recording is already open.");
            }

            this.writer = new BinaryWriter(File.Create(filePath), Encoding.UTF8);
            this.writer.Write(this.FileFormat);
            this.writer.Write(mediaType.Length);
            this.writer.Write(mediaType);
        }

        public void WriteStreamSample(int streamType, ulong sampleTime, int flags, byte[] data)
        {
            if (this.writer == null)
            {
                throw new InvalidOperationException("No recording is open.");
            }

            this.writer.Write(streamType);
            this.writer.Write(sampleTime);
            this.writer.Write(flags);
            this.writer.Write(data.Length);
            this.writer.Write(data);
        }

        /// <summary>Whether this writer can record: the stand-in writes its own layout and always can.</summary>
        public bool CheckRecordingCapability()
        {
            return true;
        }

        public void EndRecording()
        {
            if (this.writer == null)
            {
                return;
            }

            this.writer.Write(-1);
            foreach (var attribute in this.attributes)
            {
                this.writer.Write($"{attribute.Key}={attribute.Value}");
            }

            this.writer.Write(this.AddSignature);
            this.writer.Dispose();
            this.writer = null;
        }
    }
}
