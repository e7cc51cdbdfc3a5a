/*
 * Toggle button with two extra dependency properties, ModelName and IsLoading, that templates and
 * bindings can set and read.
 */
using System.Windows;
using System.Windows.Controls.Primitives;

namespace CameraCompanion.Devices.Firmware.Private.UpgradeDialog
{
    internal class DeviceToggleButton : ToggleButton
    {
        public static readonly DependencyProperty ModelNameProperty = DependencyProperty.Register(
            "ModelName", typeof(string), typeof(DeviceToggleButton));
        public string ModelName
        {
            get { return (string)GetValue(ModelNameProperty); }
            set { SetValue(ModelNameProperty, value); }
        }

        /// <summary>
        /// IsLoading defaults to false; ModelName is registered without metadata, so its default is
        /// null.
        /// </summary>
        public static readonly DependencyProperty IsLoadingProperty = DependencyProperty.Register(
            "IsLoading", typeof(bool), typeof(DeviceToggleButton), new PropertyMetadata(false));

        public bool IsLoading
        {
            get { return (bool)GetValue(IsLoadingProperty); }
            set { SetValue(IsLoadingProperty, value); }
        }
    }
}
