/*
 * Code-behind of the orientation control, exposing a Label dependency property so that XAML can
 * bind the caption text.
 */
using System.Windows;
using System.Windows.Controls;

namespace CameraCompanion.Cameras.ImageSettings.Private.Groups.Appearance
{
    partial class ImageOrientationControl
    {
        /// <summary>
        /// Registered without metadata, so the label defaults to null and a change runs no
        /// callback.
        /// </summary>
        public static readonly DependencyProperty LabelProperty = DependencyProperty.Register(
            "Label", typeof(string), typeof(ImageOrientationControl));

        public ImageOrientationControl()
        {
            InitializeComponent();
        }

        public string Label
        {
            get { return (string) GetValue(LabelProperty); }
            set { SetValue(LabelProperty, value); }
        }
    }
}
