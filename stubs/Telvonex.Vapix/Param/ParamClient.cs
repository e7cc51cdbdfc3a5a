// Stand-in for the maker's Vapix parameter client (param.cgi): reads, sets, adds and removes the parameters a device keeps.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Vapix.Param.ParameterDefinitions;
using Telvonex.Vapix.Param.ParameterDefinitions.Path;

namespace Telvonex.Vapix.Param
{
    /// <summary>The user group a request is made as.</summary>
    public enum UserGroup
    {
        None,
        NONE = None,
        USER,
        OPERATOR,
        ADMIN,
        Root
    }

    public interface IParamClient
    {
        Task<NameValueCollection> GetParametersAsync(VapixDevice device, UserGroup userGroup, IList<string> parameters, CancellationToken ct, TimeSpan? httpTimeout = null);

        Task SetParametersAsync(VapixDevice device, UserGroup userGroup, NameValueCollection parameters, CancellationToken ct);

        Task<bool> TrySetParametersAsync(VapixDevice device, UserGroup userGroup, NameValueCollection parameters, CancellationToken ct);

        Task<string> AddParametersAsync(VapixDevice device, UserGroup userGroup, string parentGroup, string parameterTemplate, NameValueCollection parameters, CancellationToken ct);

        Task RemoveParametersAsync(VapixDevice device, UserGroup userGroup, IList<string> parameters, CancellationToken ct);

        Task<ParameterTree> GetParameterDefinitionsAsync(VapixDevice device, UserGroup userGroup, string filter, CancellationToken ct);
    }

    internal class ParamClient : IParamClient
    {
        public Task<NameValueCollection> GetParametersAsync(VapixDevice device, UserGroup userGroup, IList<string> parameters, CancellationToken ct, TimeSpan? httpTimeout = null)
        {
            ct.ThrowIfCancellationRequested();
            var state = DeviceHost.Authorized(device);
            var result = new NameValueCollection();
            lock (state)
            {
                foreach (var name in parameters)
                {
                    foreach (var p in state.Matching(name))
                    {
                        result[p.Key] = p.Value;
                    }
                }
            }

            return Task.FromResult(result);
        }

        public Task SetParametersAsync(VapixDevice device, UserGroup userGroup, NameValueCollection parameters, CancellationToken ct)
        {
            ct.ThrowIfCancellationRequested();
            var state = DeviceHost.Authorized(device);
            lock (state)
            {
                foreach (string key in parameters)
                {
                    state.Parameters[Full(key)] = parameters[key];
                }

                // A device that IPv6 is enabled on takes its link-local address on its interface.
                if (state.Parameters.TryGetValue("Network.IPv6.Enabled", out var ipv6) && ipv6 == "yes" &&
                    !state.Parameters.ContainsKey("Network.eth0.IPv6.IPAddresses") && Nvr.Ipv6.Ipv6Client.LinkLocal(state) is { Length: > 0 } linkLocal)
                {
                    state.Parameters["Network.eth0.IPv6.IPAddresses"] = linkLocal + "/64";
                }
            }

            return Task.CompletedTask;
        }

        public async Task<bool> TrySetParametersAsync(VapixDevice device, UserGroup userGroup, NameValueCollection parameters, CancellationToken ct)
        {
            try
            {
                await this.SetParametersAsync(device, userGroup, parameters, ct);
                return true;
            }
            catch (VapixException)
            {
                return false;
            }
        }

        public Task<string> AddParametersAsync(VapixDevice device, UserGroup userGroup, string parentGroup, string parameterTemplate, NameValueCollection parameters, CancellationToken ct)
        {
            ct.ThrowIfCancellationRequested();
            var state = DeviceHost.Authorized(device);
            lock (state)
            {
                // Each name is the group, the template letter in the new group's place, then the parameter.
                var group = Full(parentGroup);
                var names = parameters.AllKeys.ToDictionary(k => k, k => Full(k).Substring(group.Length + 1));
                var letter = names.Values.First().Split('.')[0];
                var index = 0;
                while (state.Parameters.Keys.Any(k => k.StartsWith($"{group}.{letter}{index}.", StringComparison.OrdinalIgnoreCase)))
                {
                    index++;
                }

                var added = $"{letter}{index}";
                foreach (var name in names)
                {
                    state.Parameters[$"{group}.{added}{name.Value.Substring(letter.Length)}"] = parameters[name.Key];
                }

                return Task.FromResult($"# {added} OK");
            }
        }

        public Task RemoveParametersAsync(VapixDevice device, UserGroup userGroup, IList<string> parameters, CancellationToken ct)
        {
            ct.ThrowIfCancellationRequested();
            var state = DeviceHost.Authorized(device);
            lock (state)
            {
                foreach (var name in parameters)
                {
                    foreach (var p in state.Matching(name).ToList())
                    {
                        state.Parameters.Remove(p.Key);
                    }
                }
            }

            return Task.CompletedTask;
        }

        public Task<ParameterTree> GetParameterDefinitionsAsync(VapixDevice device, UserGroup userGroup, string filter, CancellationToken ct)
        {
            ct.ThrowIfCancellationRequested();
            var state = DeviceHost.Authorized(device);
            var tree = new ParameterTree();
            lock (state)
            {
                var names = string.IsNullOrEmpty(filter) ? state.Parameters.Keys.ToArray() : filter.Split(',');
                foreach (var p in names.SelectMany(state.Matching).Distinct())
                {
                    tree.Add(state.Definitions.TryGetValue(p.Key, out var definition) ? definition.WithValue(p.Value) : Parameter.FromValue(p.Key, p.Value));
                }
            }

            return Task.FromResult(tree);
        }

        private static string Full(string name)
        {
            return ParameterPath.Full(name);
        }
    }
}
