/*
 * One image of a camera as a view model: its name, its image index and whether it is selected.
 */
using CameraCompanion.LiveView;

namespace CameraCompanion.LiveView.Private
{
    internal interface IImageViewModel
    {
        string Name { get; }

        ImageIndex ImageIndex { get; }

        bool IsSelected { get; set; }
    }
}
