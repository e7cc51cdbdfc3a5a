/*
 * View model for a dialog that shows whether telemetry is enabled and applies a change on OK. On
 * load it copies the service's current state into the bound flag. On OK it persists the flag to
 * the setting and switches the service to match, but only when the flag differs from that current
 * state.
 */
using System.Windows;
using CameraCompanion.Telemetry;
using Common.Help;
using Common.Telemetry;

namespace CameraCompanion.ApplicationWindow.Telemetry.Private
{
	internal class TelemetrySettingDialogViewModel : HelpEnabledDialogViewModelBase, ITelemetrySettingDialogViewModel
	{
		private readonly ITelemetrySettingService telemetrySettingService;
		private readonly ISendTelemetrySetting telemetrySetting;

		public TelemetrySettingDialogViewModel(ITelemetrySettingService telemetrySettingService, IHelpService helpService, ISendTelemetrySetting telemetrySetting) : base(HelpId.SendTelemetrySetting, helpService)
		{
			this.telemetrySettingService = telemetrySettingService;
			this.telemetrySetting = telemetrySetting;
		}

		public bool SetTelemetryEnabledSetting
		{
			get { return Get<bool>(); }
			set { Set(value); }
		}

		/// <summary>
		/// Hides the help button even though a help id is passed to the base class.
		/// </summary>
		public override Visibility HelpVisibility => Visibility.Collapsed;

		public override void OnLoaded()
		{
			base.OnLoaded();
			SetTelemetryEnabledSetting = telemetrySettingService.IsEnabled;
		}

		protected override bool OnOk()
		{
			// Unchanged state writes nothing and leaves the service alone. Every path returns
			// true, so OK is always accepted.
			if (telemetrySettingService.IsEnabled == SetTelemetryEnabledSetting)
			{
				return true;
			}

			if (SetTelemetryEnabledSetting)
			{
				// The setting is written before the service is switched, so the stored value and
				// the live state end up the same.
				telemetrySetting.Value = true;
				telemetrySettingService.Enable();
			}
			else
			{
				telemetrySetting.Value = false;
				telemetrySettingService.Disable();
			}

			return true;
		}
	}
}
