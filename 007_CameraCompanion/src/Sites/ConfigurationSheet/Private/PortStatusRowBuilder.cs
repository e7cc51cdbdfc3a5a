/*
 * Writes an NVR's PoE port status as text lines, each ending in an HTML break. Each line joins the
 * port number, the serial of the device on that port, the description and extra text, and a power
 * class taken from the port's power limit.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using Telvonex.Vapix.Nvr.Poe;
using CameraCompanion.Sites.ConfigurationSheet;

namespace CameraCompanion.Sites.ConfigurationSheet.Private
{
	internal class PortStatusRowBuilder
	{
		private const string NaString = "N/A";
		private const string HtmlBreak = "<br/>";

		// Poe classes Power limit values (in Watts)
		private const int C1 = 4;
		private const int C2 = 7;
		private const int C3 = 15;
		private const int C4 = 30;
		private const int HighPoe = 60;

		public static string BuildRows(NvrConfigurationData configurationData)
		{
			var rows = new StringBuilder();
			foreach (var ps in configurationData.PortStatusList)
			{
				// Takes the first connected device on this port number. If the list is null or has
				// no match, the row shows "N/A".
				var device = configurationData.DirectlyConnectedDevices?.FirstOrDefault(d => d.Port == ps.PortNumber);
				var rowContent = $"{Properties.Resources.ConfigSheet_Port}:{ps.PortNumber.ToInvariantString()}, {(device == null ? NaString : $"{device.Device.SerialNumber}")}, {DescriptionAndExtraString(ps.Description, ps.Extra)}, {PowerClassString(ps.ClassPowerLimit)}";
				rows.AppendLine(rowContent + HtmlBreak);
			}

			return rows.ToString().FormatInvariant();
		}

		private static string DescriptionAndExtraString(string description, string extra)
		{
			description = description.FormatInvariant();
			extra = extra.FormatInvariant();
			
			return $"{description}. {extra}";
		}

		/// <summary>
		/// Rounds the limit down before comparing it with the class limits. For example, 15.4
		/// rounds down to 15, giving "Class3 (15.4W)". 6.9 rounds down to 6, which matches no
		/// limit, giving "Unknown (6.9W)".
		/// </summary>
		private static string PowerClassString(double classPowerLimit)
		{
			var powerClassLimit = classPowerLimit.ToString(CultureInfo.InvariantCulture);
			var flooredLimit = Math.Floor(classPowerLimit);
			var powerClass = flooredLimit == C1 ? "Class1"
				: flooredLimit == C2 ? "Class2"
				: flooredLimit == C3 ? "Class3"
				: flooredLimit == C4 ? "Class4"
				: flooredLimit == HighPoe ? "HighPoE"
				: "Unknown";

			return $"{powerClass} ({powerClassLimit}W)";
		}
	}
}
