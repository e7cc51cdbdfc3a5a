/*
 * Holds one rectangle's position and size in overlay pixels. It exposes the rectangle as a Rect
 * and, when visible, as a Geometry for drawing. Every setter calls NotifyAllPropertiesChanged, so
 * the derived Geometry and Rectangle refresh whenever any part changes.
 */
namespace CameraCompanion.Recordings.MotionDetection.Private.Dialog.VmdLite.RectangleOverlay.Private
{
    using System.Windows;
    using System.Windows.Media;
    using Telvonex.UI.Mvvm;

    /// <summary>
    /// Class RectangleControlViewModel containing logic for thumbswidth rectanglecontrol.
    /// </summary>
    internal class RectangleControlViewModel : ViewModelBase, IRectangleControlViewModel
    {
        public double Height
        {
            get { return Get<double>(nameof(Height)); }
            set
            {
                Set(value, nameof(Height));
                NotifyAllPropertiesChanged();
            }
        }

        public double Width
        {
            get { return Get<double>(nameof(Width)); }
            set
            {
                Set(value, nameof(Width));
                NotifyAllPropertiesChanged();
            }
        }

        public double Top
        {
            get { return Get<double>(nameof(Top)); }
            set
            {
                Set(value, nameof(Top));
                NotifyAllPropertiesChanged();
            }
        }

        public double Left
        {
            get { return Get<double>(nameof(Left)); }
            set
            {
                Set(value, nameof(Left));
                NotifyAllPropertiesChanged();
            }
        }

        /// <summary>
        /// Null while hidden, so nothing is drawn. A new geometry is built on every read.
        /// </summary>
        public Geometry Geometry => RectangleIsVisible ? new RectangleGeometry(new Rect(Left, Top, Width, Height)) : null;

        public Rect Rectangle => new Rect(Left, Top, Width, Height);

        public bool RectangleIsVisible
        {
            get { return Get<bool>(); }
            set
            {
                Set(value);
                NotifyAllPropertiesChanged();
            }
        }

        /// <summary>
        /// Width and left share one factor, and height and top share the other, so positions scale
        /// from the origin. With a factor of 0.5, a left of 100 and width of 200 become 150 and
        /// 300.
        /// </summary>
        public void Scale(double widthScale, double heightScale)
        {
            Width += Width * widthScale;
            Height += Height * heightScale;
            Left += Left * widthScale;
            Top += Top * heightScale;

            NotifyAllPropertiesChanged();
        }
    }
}
