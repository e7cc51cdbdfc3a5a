/*
 * View model for the overlay tab. The base class provides ImageSettings, from which the provider
 * builds one setting view model per editable field. The show-text and show-date-and-time switches
 * are bound to the fields that depend on them, and the overlay text gets a validation rule.
 * Construction also starts a write of the custom date and time format switches to the camera
 * without awaiting it.
 */
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.UI.Mvvm.Validation;
using CameraCompanion.Cameras.ImageSettings.Private.Controls;

namespace CameraCompanion.Cameras.ImageSettings.Private.Groups.Overlay
{
    internal class OverlayControlViewModel : ImageSettingsGroupViewModelBase<OverlaySettings>
    {
        public OverlayControlViewModel(
            ImageSettingsGroupParameters groupParameters,
            OverlaySettingsParser parser,
            IOverlaySettingsViewModelsProvider viewModelsProvider,
            IDefaultOverlaySettingsApplier defaultOverlaySettingsApplier)
            : base(groupParameters, parser)
        {
            ShowText = viewModelsProvider.ProvideShowTextViewModel(ImageSettings);
            OverlayText = viewModelsProvider.ProvideOverlayTextViewModel(ImageSettings);
            ShowDateAndTime = viewModelsProvider.ProvideShowDateAndTimeViewModel(ImageSettings);
            DateFormat = viewModelsProvider.ProvideDateFormatViewModel(ImageSettings);
            TimeFormat = viewModelsProvider.ProvideTimeFormatViewModel(ImageSettings);

            ShowText.BindAdditionalImageSetting(OverlayText);
            ShowDateAndTime.BindAdditionalImageSetting(DateFormat);
            ShowDateAndTime.BindAdditionalImageSetting(TimeFormat);

            // The task is not awaited, so the constructor returns before the camera write
            // finishes; FailOnFaulted is attached to handle a fault.
            defaultOverlaySettingsApplier.ApplyDefaultOverlaySettingsAsync(
                ImageSettings.CustomDateFormatEnabled,
                ImageSettings.CustomTimeFormatEnabled).FailOnFaulted();

            // The condition is a lambda, so it reads ShowText's value each time it is called
            // rather than a snapshot taken at construction.
            OverlayText.RegisterValueValidators(
                () => ShowText.Value == true,
                new OverlayValidationRule());
        }

        public override string Name => Properties.Resources.ImageSettings_Overlay;

        public override string TabSelectionAutomationId => "overlay_tab";

        public override ImageSettingsGroup ImageSettingsGroup => ImageSettingsGroup.Overlay;

        public BoolImageSettingViewModel ShowText { get; }

        public StringImageSettingViewModel OverlayText { get; }

        public BoolImageSettingViewModel ShowDateAndTime { get; }

        public EnumImageSettingViewModel DateFormat { get; }

        public EnumImageSettingViewModel TimeFormat { get; }
    }
}
