/*
 * Operations reported by a camera application event, with Unknown as the zero default.
 */
using Common;

namespace CameraCompanion.Metadata.ApplicationEvent
{
    internal enum CameraApplicationOperation
    {
        Unknown = 0,
        Initialized = 1,
        Deleted = 2
    }
}
