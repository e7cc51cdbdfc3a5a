/*
 * Bridges one privacy mask between the camera's pixel values and an overlay that works in
 * fractions of the image. The constructor divides the mask position by the reference resolution to
 * fill the Scaled properties. UpdateMaskCommand multiplies them back into pixels and writes them
 * to the position setting. Changes that arrive from the camera refresh the fractions, but the echo
 * of a value this class just wrote does not, so a drag is not undone by its own update.
 */
using System.ComponentModel;
using Telvonex.Core.Logging;
using CameraCompanion.Cameras.ImageSettings.Private.Controls;
using CameraCompanion.Cameras.ImageSettings.Private.Groups.PrivacyMask.Setting;

namespace CameraCompanion.Cameras.ImageSettings.Private.Groups.PrivacyMask
{
    using System;
    using System.Windows.Input;
    using Telvonex.UI.Mvvm;
    using Microsoft.Expression.Interactivity.Core;

    internal sealed class RectangularMaskViewModel : ViewModelBase, IRectangularMaskViewModel
    {
        private readonly IRectangularMaskImageSettingViewModel maskImageSettingViewModel;
        /// <summary>
        /// Rectangle from the factory that is written when the enabled setting changes while the
        /// position is empty.
        /// </summary>
        private readonly MaskPosition defaultSizeIfEmpty;
        private readonly Resolution nativeResolution;

        /// <summary>
        /// Last position written by UpdateMaskExecute; incoming values are compared with it to tell
        /// camera updates apart from that write.
        /// </summary>
        private MaskPosition newMaskPosition;

        public RectangularMaskViewModel(PrivacyMaskSettings maskWindowSettings, IPrivacyMaskSettingsViewModelProvider privacyMaskViewModelsProvider, IPrivacyMaskSettingsFactory maskWindowFactory)
        {
            nativeResolution = maskWindowSettings.ReferenceResolution;

            MaskIndex = maskWindowSettings.MaskIndex;
            Name = privacyMaskViewModelsProvider.ProvideNameViewModel(maskWindowSettings);
            IsEnabled = privacyMaskViewModelsProvider.ProvideIsEnabledViewModel(maskWindowSettings);
            // Any property change on the enabled setting triggers the empty-position check.
            IsEnabled.PropertyChanged += OnIsEnabledValueChanged;

            defaultSizeIfEmpty = maskWindowFactory.CreateDefaultMaskPosition(maskWindowSettings.ReferenceResolution);
            maskImageSettingViewModel = privacyMaskViewModelsProvider.ProvideImageSettingViewModel(maskWindowSettings);
            maskImageSettingViewModel.PropertyChanged += OnMaskImageSettingValueChanged;

            UpdateMaskCommand = new ActionCommand(UpdateMaskExecute);

            // Fills the Scaled properties from the position the setting holds at construction.
            RefreshScaledProperties();
        }

        public bool IsSelected
        {
            get { return Get<bool>(nameof(IsSelected)); }
            set { Set(value, nameof(IsSelected)); }
        }

        public MaskIndex MaskIndex { get; }

        public StringImageSettingViewModel Name { get; }

        public BoolImageSettingViewModel IsEnabled { get; }

        public ICommand UpdateMaskCommand { get; }

        public double ScaledX
        {
            get { return Get<double>(nameof(ScaledX)); }
            set { Set(value, nameof(ScaledX)); }
        }

        public double ScaledY
        {
            get { return Get<double>(nameof(ScaledY)); }
            set { Set(value, nameof(ScaledY)); }
        }

        public double ScaledWidth
        {
            get { return Get<double>(nameof(ScaledWidth)); }
            set { Set(value, nameof(ScaledWidth)); }
        }

        public double ScaledHeight
        {
            get { return Get<double>(nameof(ScaledHeight)); }
            set { Set(value, nameof(ScaledHeight)); }
        }

        private void OnMaskImageSettingValueChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(maskImageSettingViewModel.Value))
            {
                // A value equal to newMaskPosition is this class's own write coming back, so the
                // Scaled values already match it and are left alone.
                var maskPositionSettingsChangedDueToCameraValueUpdate = !maskImageSettingViewModel.Value.Equals(newMaskPosition);
                if (maskPositionSettingsChangedDueToCameraValueUpdate)
                {
                    RefreshScaledProperties();
                }
            }
        }

        private void OnIsEnabledValueChanged(object sender, PropertyChangedEventArgs e)
        {
            if (maskImageSettingViewModel.IsEmpty)
            {
                maskImageSettingViewModel.Value = defaultSizeIfEmpty;
            }
        }

        private void RefreshScaledProperties()
        {
            // Example on 1920x1080: X 720 gives 0.375 and width 480 gives 0.25.
            ScaledX = ScaleSettingsValue(maskImageSettingViewModel.Value.X, nativeResolution.Width);
            ScaledY = ScaleSettingsValue(maskImageSettingViewModel.Value.Y, nativeResolution.Height);

            ScaledWidth = ScaleSettingsValue(maskImageSettingViewModel.Value.Width, nativeResolution.Width);
            ScaledHeight = ScaleSettingsValue(maskImageSettingViewModel.Value.Height, nativeResolution.Height);

            // Width and height are cut so the mask ends at the image edge: X 0.9 with width 0.2
            // becomes width 0.1.
            ScaledWidth = ScaledX + ScaledWidth > 1 ? (1 - ScaledX) : ScaledWidth;
            ScaledHeight = ScaledY + ScaledHeight > 1 ? (1 - ScaledY) : ScaledHeight;
        }

        private void UpdateMaskExecute()
        {
            newMaskPosition = new MaskPosition(
                ScaleSettingsValueBack(ScaledX, nativeResolution.Width),
                ScaleSettingsValueBack(ScaledY, nativeResolution.Height),
                ScaleSettingsValueBack(ScaledWidth, nativeResolution.Width),
                ScaleSettingsValueBack(ScaledHeight, nativeResolution.Height));

            Log.Info($"Setting new mask position {newMaskPosition}.");

            maskImageSettingViewModel.Value = newMaskPosition;
        }

        private static int ScaleSettingsValueBack(double scaledValue, double nativeValue)
        {
            // Math.Round here sends halves to the even integer: 0.375 × 1920 = 720 exactly, while
            // a result of 2.5 would become 2.
            return (int)Math.Round(scaledValue * nativeValue);
        }

        private static double ScaleSettingsValue(double valueSetting, double nativeValue)
        {
            // A zero reference side yields infinity or NaN rather than an exception, because this
            // is double division.
            return valueSetting / nativeValue;
        }
    }
}
