/*
 * Code-behind for the thumbnail video control; it only loads its XAML-defined content.
 */
using System.Windows.Controls;
using CameraCompanion.Common.UI.Controls;

namespace CameraCompanion.LiveView.Thumbnails
{
    internal partial class ThumbnailVideoControl : UserControl
    {
        public ThumbnailVideoControl()
        {
            this.InitializeComponent();
        }
    }
}
