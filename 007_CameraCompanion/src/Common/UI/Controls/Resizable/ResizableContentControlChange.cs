/*
 * Read-only pair of a normalized content position and size, passed as the ChangedCommand
 * parameter.
 */
namespace CameraCompanion.Common.UI.Controls.Resizable
{
    using System.Windows;

    internal struct ResizableContentControlChange
    {
        internal ResizableContentControlChange(Point position, Size size)
        {
            Position = position;
            Size = size;
        }

        public Point Position { get; }

        public Size Size { get; }
    }
}
