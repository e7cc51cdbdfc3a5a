/*
 * Represents one camera entry in an export, with an exporting flag and an event raised when its
 * export state changes.
 */
using System;
using CameraCompanion.Cameras;

namespace CameraCompanion.Recordings.Export
{
    internal interface IExportItem
    {
        Camera Camera { get; set; }
        string CameraName { get; }
        bool IsExporting { get; set; }
        event EventHandler<EventArgs> ExportStateChanged;
    }
}
