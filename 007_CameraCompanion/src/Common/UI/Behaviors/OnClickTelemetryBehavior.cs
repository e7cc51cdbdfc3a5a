/*
 * Sends a ButtonClick telemetry event with the configured label each time a mouse button goes down
 * on the attached element. Initialize subscribes the handler and Uninitialize removes it, so
 * events are only tracked while the behavior is attached. DataLabel and CustomData together form
 * one optional key/value entry that rides along with the event. If either of them is unset, the
 * event is sent with no extra data.
 */
namespace CameraCompanion.Common.UI.Behaviors
{
	using System.Windows;
	using System.Windows.Input;
	using Telvonex.UI.Mvvm;
	using global::Common.Telemetry;

	/// <summary>
	/// Adds support to track telemetry when an operation occurs on an assigned control behaviors
	/// </summary>
	internal sealed class OnClickTelemetryBehavior : BehaviorBase<FrameworkElement>
	{
		/// <summary>
		/// Telemetry label to send
		/// </summary>
		public static readonly DependencyProperty TelemetryLabelProperty =
			DependencyProperty.Register(nameof(TelemetryLabel), typeof(TelemetryLabel), typeof(OnClickTelemetryBehavior), new PropertyMetadata());

		/// <summary>
		/// Key under which CustomData is recorded; it has no effect unless CustomData is also set.
		/// </summary>
		public static readonly DependencyProperty DataLabelProperty =
			DependencyProperty.Register(nameof(DataLabel), typeof(string), typeof(OnClickTelemetryBehavior), new PropertyMetadata());

		/// <summary>
		/// Any value; it is sent as its ToString() text.
		/// </summary>
		public static readonly DependencyProperty CustomDataProperty =
			DependencyProperty.Register(nameof(CustomData), typeof(object), typeof(OnClickTelemetryBehavior), new PropertyMetadata());
		
		public TelemetryLabel TelemetryLabel
		{
			get => (TelemetryLabel) this.GetValue(TelemetryLabelProperty);
			set => this.SetValue(TelemetryLabelProperty, value);
		}

		/// <summary>
		/// Caption to add telemetry data to
		/// </summary>
		public string DataLabel
		{
			get => (string)this.GetValue(DataLabelProperty);
			set => this.SetValue(DataLabelProperty, value);
		}

		/// <summary>
		/// Data that gets sent with the telemetry event
		/// </summary>
		public object CustomData
		{
			get => this.GetValue(CustomDataProperty);
			set => this.SetValue(CustomDataProperty, value);
		}

		protected override void Initialize()
		{
			base.Initialize();
			// PreviewMouseDown tunnels, so this runs before the element or its children can mark
			// the click handled, and it fires for any mouse button, not only the left one.
			this.AssociatedObject.PreviewMouseDown += HandlePreviewMouseDown;
		}

		protected override void Uninitialize()
		{
			base.Uninitialize();
			this.AssociatedObject.PreviewMouseDown -= HandlePreviewMouseDown;
		}

		private void HandlePreviewMouseDown(object sender, MouseButtonEventArgs e)
		{
			// Stays null unless both the key and the value are present; null means the event
			// carries no custom data.
			TrackData customData = null;
			// For example, DataLabel "Mode" with CustomData set to an enum value Photo produces
			// one entry, "Mode" = "Photo".
			if (CustomData != null && DataLabel != null)
			{
				customData = new TrackData().Add(DataLabel, CustomData?.ToString());
			}

			global::Common.Telemetry.Track.Event(TelemetryCategory.ButtonClick, TelemetryLabel, customData);
		}
	}
}
