/*
 * Code-behind for a WPF view of an enumerated image setting, adding a bindable Unit string on top
 * of the shared base view.
 */
using System.Windows;
using CameraCompanion.Cameras.ImageSettings.Private.SettingTypes;

namespace CameraCompanion.Cameras.ImageSettings.Private.Controls
{
    /// <summary>
    /// Interaction logic for EnumImageSettingControl.xaml
    /// </summary>
    internal partial class EnumImageSettingControl : ImageSettingBaseView
    {
        /// <summary>
        /// Registered without metadata, so Unit defaults to null; markup can bind to it or set it
        /// like any dependency property.
        /// </summary>
        public static readonly DependencyProperty UnitProperty =
            DependencyProperty.Register(nameof(Unit), typeof(string), typeof(EnumImageSettingControl));

        public EnumImageSettingControl()
        {
            InitializeComponent();
        }

        public string Unit
        {
            get => (string) GetValue(UnitProperty);
            set => SetValue(UnitProperty, value);
        }
    }
}
