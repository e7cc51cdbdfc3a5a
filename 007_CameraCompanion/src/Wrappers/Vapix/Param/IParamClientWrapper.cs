/*
 * Declares parameter access for a device. Reads return parameter names and values as a
 * NameValueCollection, and writes take one. Further calls add or remove parameters and fetch
 * parameter definitions as a ParameterTree. There are four read overloads, so callers can address
 * the target by Device with an explicit user group, by connection info plus credentials, by
 * VapixDevice, or by Device alone. Each overload accepts an optional nullable HTTP timeout. The
 * interface also inherits IImageSettingsPersister, so image settings persistence comes through the
 * same object.
 */
using CameraCompanion.Cameras.ImageSettings;
using CameraCompanion.Devices;
using CameraCompanion.Devices.DeviceConnection;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Vapix;
using Telvonex.Vapix.Param;
using Telvonex.Vapix.Param.ParameterDefinitions;

namespace CameraCompanion.Wrappers.Vapix.Param
{
    public interface IParamClientWrapper : IImageSettingsPersister
    {
        /// <summary>
        /// Here the user group is a required argument. The overloads that take connection info or a
        /// VapixDevice default it to Root.
        /// </summary>
        Task<NameValueCollection> GetParametersAsync(Device device, UserGroup userGroup,
            IEnumerable<string> parameters, CancellationToken ct, TimeSpan? httpTimeout = null);
        /// <summary>
        /// Takes the connection details and a NetworkCredential directly, so a caller can read
        /// parameters without having a Device object.
        /// </summary>
        Task<NameValueCollection> GetParametersAsync(ConnectionInfo connectionInfo, NetworkCredential credential, IEnumerable<string> parameters, CancellationToken ct, UserGroup userGroup = UserGroup.Root, TimeSpan? httpTimeout = null);
        Task<NameValueCollection> GetParametersAsync(VapixDevice vapixDevice, IEnumerable<string> parameters, CancellationToken ct, UserGroup userGroup = UserGroup.Root, TimeSpan? httpTimeout = null);
        /// <summary>
        /// This overload has no user group or credential argument. Any identity it uses is not
        /// chosen by the caller at this interface.
        /// </summary>
        Task<NameValueCollection> GetParametersAsync(Device device, IEnumerable<string> parameters, CancellationToken ct, TimeSpan? httpTimeout = null);
        Task SetParametersAsync(Device device, NameValueCollection parameters, CancellationToken ct);

        /// <summary>
        /// Has exactly the same parameters as SetParametersAsync, and only the name differs at this
        /// interface. Check the implementations before substituting one call for the other.
        /// </summary>
        Task TrySetParametersAsync(Device device, NameValueCollection parameters, CancellationToken ct);

        /// <summary> Add parameters</summary>
        Task<string> AddParametersAsync(Device device, string parentGroup, string parameterTemplate, NameValueCollection parameters,
            CancellationToken ct);
        /// <summary> Remove parameters</summary>
        Task RemoveParametersAsync(Device device, IList<string> parameters, CancellationToken ct);

        /// <summary> Gets all parameter definitions </summary>
        Task<ParameterTree> GetParameterDefinitionsAsync(Device device, string filter, CancellationToken ct);

        /// <summary> Gets parameter definitions for the parameters </summary>
        Task<ParameterTree> GetParameterDefinitionsAsync(Device device, IReadOnlyList<string> parameters, CancellationToken ct);

        /// <summary> Gets parameter definitions for the parameters </summary>
        Task<ParameterTree> GetParameterDefinitionsAsync(VapixDevice device, IReadOnlyList<string> parameters, CancellationToken ct);
    }
}
