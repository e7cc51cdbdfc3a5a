/*
 * Code-behind for a user control that loads its XAML layout in the constructor and exposes one
 * double dependency property, HighProfileWidth, so markup can bind or style it.
 */
namespace CameraCompanion.Recordings.Profiles.Settings
{
    using System.Windows;
    using System.Windows.Controls;
    using Common;
    using Media.StreamProfiles;
    using Media.StreamProfiles.Resolutions;

    /// <summary>
    /// Interaction logic for ProfileSettingsControl.xaml
    /// </summary>
    internal partial class ProfileSettingsControl : UserControl
    {
        /// <summary>
        /// Registered without metadata, so the default is 0.0 and no change callback runs; the CLR
        /// wrapper below only forwards to GetValue and SetValue.
        /// </summary>
        public static readonly DependencyProperty HighProfileWidthProperty =
            DependencyProperty.Register(
                nameof(HighProfileWidth),
                typeof(double),
                typeof(ProfileSettingsControl));

        public ProfileSettingsControl()
        {
            this.InitializeComponent();
        }

        public double HighProfileWidth
        {
            get { return (double)GetValue(ProfileSettingsControl.HighProfileWidthProperty); }
            set { SetValue(ProfileSettingsControl.HighProfileWidthProperty, value); }
        }
    }
}
