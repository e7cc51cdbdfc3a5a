// Stand-in for the maker's file writer COM library (AXISFILEWRITERLib) as its imported type library declares it: the writer's interfaces and its coclass, created through COM (class id as ExternalComClsid.TelvonexFileWriter names it); the class is served by the stand-in's COM server, stubs/TelvonexFileWriter.
using System.Runtime.InteropServices;

namespace AXISFILEWRITERLib
{
    [ComImport]
    [Guid("23CBD34E-5B05-4803-9519-5C1CDCBC7D3A")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface ITelvonexAttributeStore
    {
        void Set(string name, object value);
    }

    [ComImport]
    [Guid("8994D0B0-9E86-4460-8B25-B384C6B725D1")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface ITelvonexFileWriter
    {
        int FileFormat { get; set; }

        bool AddSignature { get; set; }

        string SignaturePassword { get; set; }

        ITelvonexAttributeStore AttributeStore { get; }

        void BeginRecord(string filePath, byte[] mediaType);

        void WriteStreamSample(int streamType, ulong sampleTime, int flags, byte[] data);

        void EndRecording();

        bool CheckRecordingCapability();
    }

    /// <summary>The coclass's interface: <c>new TelvonexFileWriter()</c> creates the COM class.</summary>
    [ComImport]
    [Guid("8994D0B0-9E86-4460-8B25-B384C6B725D1")]
    [CoClass(typeof(TelvonexFileWriterClass))]
    public interface TelvonexFileWriter : ITelvonexFileWriter
    {
    }

    [ComImport]
    [Guid("FFBCF410-CF16-4391-AB6C-B5613061EDA8")]
    [ClassInterface(ClassInterfaceType.None)]
    public class TelvonexFileWriterClass
    {
    }
}
