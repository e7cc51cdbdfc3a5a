/*
 * View model for one entry in an image selection list, with a fixed name and index. IsSelected is
 * its only mutable state and is read and written through the base class's Get and Set storage.
 */
using System.Diagnostics;
using System.Runtime.CompilerServices;
using Telvonex.UI.Mvvm;

namespace CameraCompanion.LiveView.Private.LiveCameraView
{
    [DebuggerDisplay("{DebuggerDisplay, nq}")]
    internal sealed class ImageViewModel : ViewModelBase, IImageViewModel
    {
        public ImageViewModel(string name, ImageIndex imageIndex)
        {
            Name = name;
            ImageIndex = imageIndex;
        }

        public string Name { get; }

        public ImageIndex ImageIndex { get; }

        public bool IsSelected
        {
            get => Get<bool>();
            set => Set(value);
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string DebuggerDisplay => $"Name={Name}, Index={ImageIndex}, IsSelected={IsSelected}";
    }
}
