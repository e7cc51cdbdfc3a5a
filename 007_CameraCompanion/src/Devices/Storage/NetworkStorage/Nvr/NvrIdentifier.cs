using System;
using Telvonex.Core.Contracts;
using Telvonex.Vapix.Shares;
using Common;
using NvrShare = Telvonex.Vapix.Shares.NetworkShare;

namespace CameraCompanion.Devices.Storage.NetworkStorage.Nvr
{
	public class NvrIdentifier : INvrIdentifier
	{
		/// <summary>
		/// Recorder-owned shares are named or pathed with this prefix followed by the camera serial
		/// number.
		/// </summary>
		private const string NvrShareIdPrefix = "share_";

		/// <exception cref="T:Telvonex.Core.Contracts.Private.ParameterContractException"> <paramref name="networkShare" /> is <i>null</i>.</exception>
		public bool IsCompanionRecorderPath(NvrShare networkShare, SerialNumber serialNumber)
		{
			Parameter.RequiresNotNull(networkShare);
			string path = networkShare.Path;
			// Empty input gives false rather than an exception, unlike the string overload below.
			if (string.IsNullOrWhiteSpace(path) || string.IsNullOrWhiteSpace(serialNumber))
			{
				return false;
			}
			// Case-sensitive match, unlike the string overload, so "Share_" fails here but matches
			// there.
			return path.Contains(NvrShareIdPrefix + serialNumber);
		}

		/// <exception cref="T:Telvonex.Core.Contracts.Private.ParameterContractException"> <paramref name="sharePath" /> is <i>null</i>, empty, or contains only whitespace. - or - <paramref name="serialNumber" /> is <i>null</i>, empty, or contains only whitespace.</exception>
		public bool IsCompanionRecorderSharePath(string sharePath, SerialNumber serialNumber)
		{
			Parameter.RequiresNotNullOrWhiteSpace(sharePath);
			Parameter.RequiresNotNullOrWhiteSpace(serialNumber);
			return sharePath.Contains(NvrShareIdPrefix + serialNumber, StringComparison.OrdinalIgnoreCase);
		}

		/// <exception cref="T:Telvonex.Core.Contracts.Private.ParameterContractException"> <paramref name="networkShareInfo" /> is <i>null</i>.</exception>
		public bool IsCompanionRecorderShare(NetworkShareInfo networkShareInfo)
		{
			Parameter.RequiresNotNull(networkShareInfo);
			// Checks only the prefix, so any share named "share_..." counts, whatever serial
			// number follows.
			return networkShareInfo.ShareName.StartsWith(NvrShareIdPrefix, StringComparison.OrdinalIgnoreCase);
		}
	}
}
