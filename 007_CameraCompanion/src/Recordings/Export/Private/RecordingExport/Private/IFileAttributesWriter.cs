/*
 * Writes a camera's name and its FileAttributes into an ITelvonexAttributeStore.
 */
using AXISFILEWRITERLib;
using CameraCompanion.Cameras;

namespace CameraCompanion.Recordings.Export.Private.RecordingExport.Private
{
    interface IFileAttributesWriter
    {
        void WriteAttributes(ITelvonexAttributeStore attributeStore, Camera camera, string name, FileAttributes fileAttributes);
    }
}
