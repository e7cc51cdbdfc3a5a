/*
 * Immutable description of one image: its name, index, the video source it belongs to, and whether
 * it is enabled. With builds a new instance, giving each With<T> argument the current property
 * value as its fallback through Or; the parser uses it to replace only the name.
 */
using System.Diagnostics;
using Telvonex.Core.Contracts;
using Telvonex.Core;

namespace CameraCompanion.LiveView.Private.LiveCameraView
{
    [DebuggerDisplay("{DebuggerDisplay,nq}")]
    internal sealed class Image
    {
        public string Name { get; }

        public ImageIndex Index { get; }

        public uint VideoSourceIndex { get; }

        public bool IsEnabled { get; }

        public Image(string name, ImageIndex index, uint videoSourceIndex, bool isEnabled)
        {
            // A null name is rejected, which is why the parser passes string.Empty for nameless
            // images.
            Parameter.RequiresNotNull(name);

            Index = index;
            Name = name;
            VideoSourceIndex = videoSourceIndex;
            IsEnabled = isEnabled;
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string DebuggerDisplay => $"{Name}: Index={Index}, IsEnabled={IsEnabled}";

        public Image With(With<string> name = default, With<ImageIndex> index = default, With<uint> videoSourceIndex = default, With<bool> isEnabled = default)
        {
            return new Image(name.Or(Name), index.Or(Index), videoSourceIndex.Or(VideoSourceIndex), isEnabled.Or(IsEnabled));
        }
    }
}
