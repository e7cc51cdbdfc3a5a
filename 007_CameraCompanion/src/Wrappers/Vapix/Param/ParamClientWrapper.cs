/*
 * Reads, sets, adds and removes device parameters, and fetches parameter definitions, through the
 * VAPIX param client. Most overloads take a Device, convert it through the private ToVapixDevice
 * helper, and run with UserGroup.None. Two overloads skip that converter. One builds the
 * VapixDevice from raw connection info and a credential, and the other takes a VapixDevice the
 * caller already has. The Camera overload of SetParametersAsync lets this class act as an image
 * settings persister by writing to the camera's device.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Contracts;
using Telvonex.Vapix;
using Telvonex.Vapix.Param;
using ParameterDefinitions = Telvonex.Vapix.Param.ParameterDefinitions;
using CameraCompanion.Cameras;
using CameraCompanion.Cameras.ImageSettings;
using CameraCompanion.Devices;
using CameraCompanion.Devices.DeviceConnection;

namespace CameraCompanion.Wrappers.Vapix.Param
{
	internal class ParamClientWrapper : IParamClientWrapper, IImageSettingsPersister
	{
		private readonly IParamClient paramClient;
		private readonly IToVapixDeviceConverter toVapixDeviceConverter;
		/// <summary>
		/// This converter is used only by the overload that takes ConnectionInfo and a credential,
		/// so it handles devices that do not have a Device object yet.
		/// </summary>
		private readonly IToNonCloudBridgeVapixDeviceConverter toNonCloudBridgeVapixDeviceConverter;

		public ParamClientWrapper(IParamClient paramClient,
			IToVapixDeviceConverter toVapixDeviceConverter, IToNonCloudBridgeVapixDeviceConverter toNonCloudBridgeVapixDeviceConverter)
		{
			this.paramClient = paramClient;
			this.toVapixDeviceConverter = toVapixDeviceConverter;
			this.toNonCloudBridgeVapixDeviceConverter = toNonCloudBridgeVapixDeviceConverter;
		}

		public async Task<NameValueCollection> GetParametersAsync(Device device, UserGroup userGroup, IEnumerable<string> parameters, CancellationToken ct, TimeSpan? httpTimeout = null)
		{
			// ToList reads the parameter names into a list before the request is made. A null
			// sequence throws here, before the client is called.
			var result = await paramClient.GetParametersAsync(ToVapixDevice(device), userGroup, parameters.ToList(), ct, httpTimeout);
			return result;
		}

		/// <summary>
		/// No Device is needed here; the address and credential come straight from the caller. The
		/// user group defaults to None.
		/// </summary>
		public Task<NameValueCollection> GetParametersAsync(ConnectionInfo connectionInfo, NetworkCredential credential, IEnumerable<string> parameters, CancellationToken ct, UserGroup userGroup = UserGroup.None, TimeSpan? httpTimeout = null)
		{
			var vapixDevice = toNonCloudBridgeVapixDeviceConverter.ToVapixDevice(connectionInfo, credential);
			return paramClient.GetParametersAsync(vapixDevice, userGroup, parameters.ToList(), ct, httpTimeout);
		}

		/// <summary>
		/// No conversion is done, so the caller's VapixDevice, including its connection details, is
		/// used as is.
		/// </summary>
		public Task<NameValueCollection> GetParametersAsync(VapixDevice vapixDevice, IEnumerable<string> parameters, CancellationToken ct, UserGroup userGroup = UserGroup.None, TimeSpan? httpTimeout = null)
		{
			return paramClient.GetParametersAsync(vapixDevice, userGroup, parameters.ToList(), ct, httpTimeout);
		}

		/// <summary>
		/// Forwards to the user group overload with UserGroup.None, so both overloads send the same
		/// request.
		/// </summary>
		public Task<NameValueCollection> GetParametersAsync(Device device, IEnumerable<string> parameters, CancellationToken ct, TimeSpan? httpTimeout = null)
		{
			return GetParametersAsync(device, UserGroup.None, parameters, ct, httpTimeout);
		}

		public async Task SetParametersAsync(Device device, NameValueCollection parameters, CancellationToken ct)
		{
			var vapixDevice = ToVapixDevice(device);
			await paramClient.SetParametersAsync(vapixDevice, UserGroup.None, parameters, ct);
		}

		/// <summary>
		/// This calls the client's TrySetParametersAsync rather than SetParametersAsync. Whatever
		/// separates the two is decided by the client.
		/// </summary>
		public async Task TrySetParametersAsync(Device device, NameValueCollection parameters, CancellationToken ct)
		{
			var vapixDevice = ToVapixDevice(device);
			await paramClient.TrySetParametersAsync(vapixDevice, UserGroup.None, parameters, ct);
		}

		/// <summary>
		/// The string the client returns is passed back without being checked.
		/// </summary>
		public async Task<string> AddParametersAsync(Device device, string parentGroup, string? parameterTemplate, NameValueCollection parameters, CancellationToken ct)
		{
			var vapixDevice = ToVapixDevice(device);
			var success = await paramClient.AddParametersAsync(vapixDevice, UserGroup.None, parentGroup, parameterTemplate, parameters, ct);
			return success;
		}

		public async Task RemoveParametersAsync(Device device, IList<string> parameters, CancellationToken ct)
		{
			var vapixDevice = ToVapixDevice(device);
			await paramClient.RemoveParametersAsync(vapixDevice, UserGroup.None, parameters, ct);
		}

		/// <summary>
		/// The filter may be null, and it is passed to the client unchanged.
		/// </summary>
		public async Task<ParameterDefinitions.ParameterTree> GetParameterDefinitionsAsync(Device device, string? filter, CancellationToken ct)
		{
			var vapixDevice = ToVapixDevice(device);
			var parameters = await paramClient.GetParameterDefinitionsAsync(vapixDevice, UserGroup.None, filter, ct);
			return parameters;
		}

		public async Task<ParameterDefinitions.ParameterTree> GetParameterDefinitionsAsync(Device device, IReadOnlyList<string> parameters, CancellationToken ct)
		{
			var vapixDevice = ToVapixDevice(device);
			// The names are joined into one filter string. For example, ["A","B"] becomes "A,B",
			// and an empty list becomes an empty string.
			var definitions = await paramClient.GetParameterDefinitionsAsync(vapixDevice, UserGroup.None, string.Join(",", parameters), ct);
			return definitions;
		}

		public async Task<ParameterDefinitions.ParameterTree> GetParameterDefinitionsAsync(VapixDevice device, IReadOnlyList<string> parameters, CancellationToken ct)
		{
			var definitions = await paramClient.GetParameterDefinitionsAsync(device, UserGroup.None, string.Join(",", parameters), ct);
			return definitions;
		}

		/// <summary>
		/// Writes a camera's settings through its Device, so the whole device parameter set is the
		/// target, not only this camera's video source.
		/// </summary>
		public Task SetParametersAsync(Camera camera, NameValueCollection parameters, CancellationToken ct)
		{
			return SetParametersAsync(camera.Device, parameters, ct);
		}

		/// <summary>
		/// All Device overloads go through this helper, so they share a single conversion path.
		/// </summary>
		private VapixDevice ToVapixDevice(Device device)
		{
			return toVapixDeviceConverter.ToVapixDevice(device);
		}
	}
}
