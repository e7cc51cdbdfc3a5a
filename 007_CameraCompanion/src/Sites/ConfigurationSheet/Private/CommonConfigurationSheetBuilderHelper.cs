/*
 * Converts raw device values into display text for the configuration sheets. Each method handles
 * one value and is pure: a missing or unrecognised input gives UnknownText, and a known state
 * gives a localized resource string. Callers can pass these fields straight from the configuration
 * data without checking for null first.
 */
using System;
using System.Collections.Generic;
using CameraCompanion.Devices.DeviceConnection;
using CameraCompanion.Devices.NetworkSettings.NetworkAddress;

namespace CameraCompanion.Sites.ConfigurationSheet.Private
{
	internal static class CommonConfigurationSheetBuilderHelper
	{
		private static readonly string UnknownText = string.Empty;

		/// <summary>
		/// An unrecognised enum value gets the same text as ConnectionStatus.Unknown.
		/// </summary>
		internal static string GetConnectionStatusText(ConnectionStatus connectionStatus)
		{
			switch (connectionStatus)
			{
				case ConnectionStatus.Ok:
					return Properties.Resources.ConfigSheet_OK;
				case ConnectionStatus.NoContact:
					return Properties.Resources.ConfigSheet_NoContact;
				case ConnectionStatus.InvalidCredentials:
					return Properties.Resources.ConfigurationStatus_InvalidCredentials;
				case ConnectionStatus.Unknown:
					return Properties.Resources.ConfigSheet_Unknown;
				default:
					return Properties.Resources.ConfigSheet_Unknown;
			}
		}

		/// <summary>
		/// A null, empty or whitespace-only model name gives UnknownText. Any other name is
		/// returned unchanged.
		/// </summary>
		internal static string GetModelNameText(string modelName)
		{
			return string.IsNullOrWhiteSpace(modelName) ? UnknownText : modelName;
		}

		/// <summary>
		/// Both null and the default DateTime value count as missing. A real value is formatted
		/// with the current UI culture, so the output depends on the user's locale.
		/// </summary>
		internal static string GetDateTimeText(DateTime? dateTime)
		{
			return dateTime == null || dateTime == default(DateTime) ? UnknownText : ((DateTime) dateTime).ToString(System.Globalization.CultureInfo.CurrentCulture);
		}

		internal static string GetFirmwareVersionText(string firmwareVersion)
		{
			return string.IsNullOrWhiteSpace(firmwareVersion) ? UnknownText : firmwareVersion;
		}

		/// <summary>
		/// IPv6 has three known states: disabled gives "No", enabled gives "Yes" and not supported
		/// gives its own text. Unknown and unlisted values give UnknownText.
		/// </summary>
		internal static string GetIsIPv6EnabledText(Ipv6Status status)
		{
			switch (status)
			{
				case Ipv6Status.SupportedAndDisabled:
					return Properties.Resources.ConfigSheet_No;
				case Ipv6Status.SupportedAndEnabled:
					return Properties.Resources.ConfigSheet_Yes;
				case Ipv6Status.NotSupported:
					return Properties.Resources.ConfigSheet_NotSupported;
				case Ipv6Status.Unknown:
					return UnknownText;
				default:
					return UnknownText;
			}
		}

		/// <summary>
		/// Three-way mapping: null gives UnknownText, false gives the "No" resource and true gives
		/// the "Yes" resource.
		/// </summary>
		internal static string GetIsDhcpEnabledText(bool? configurationDataDhcpEnabled)
		{
			return configurationDataDhcpEnabled == null
				? UnknownText
				: configurationDataDhcpEnabled.GetValueOrDefault() == false
					? Properties.Resources.ConfigSheet_No
					: Properties.Resources.ConfigSheet_Yes;
		}
	}
}
