// Stand-in for the network camera or recorder behind the Vapix clients: each device's state, kept in memory per device address.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;

namespace Telvonex.Vapix
{
    /// <summary>
    /// The devices the clients talk to. A device is known by its address (at 127.0.0.1, by address
    /// and port), or reached through the cloud relay's port for it; its state lives as long as the
    /// process. The clients' calls go over no network; a device served at 127.0.0.1 answers the
    /// program's plain HTTP requests (DeviceHost.Web.cs).
    /// </summary>
    public static partial class DeviceHost
    {
        private static readonly ConcurrentDictionary<string, DeviceRecord> Devices = new ConcurrentDictionary<string, DeviceRecord>(StringComparer.OrdinalIgnoreCase);

        public static DeviceRecord Of(VapixDevice device)
        {
            if (device == null)
            {
                throw new ArgumentNullException(nameof(device));
            }

            return (Holds($"{device.Address}:{device.Port}") ? null : DeviceRelay.Carried(device, Devices.Values)) ?? Of(device.Address, device.Port);
        }

        public static DeviceRecord Of(string address)
        {
            return Devices.GetOrAdd(address ?? string.Empty, a => new DeviceRecord(a));
        }

        /// <summary>The device reached at a device address (through the cloud relay's port for it, or held at the address), or null.</summary>
        public static DeviceRecord At(VapixDevice device)
        {
            if (Holds($"{device.Address}:{device.Port}"))
            {
                return Of(device.Address, device.Port);
            }

            return DeviceRelay.Carried(device, Devices.Values) ?? (Holds(device.Address) ? Of(device.Address) : null);
        }

        /// <summary>Whether a device is at an address: whether any client or test has reached it there.</summary>
        public static bool Holds(string address)
        {
            return Devices.ContainsKey(address ?? string.Empty);
        }

        /// <summary>The device, unless a restart keeps it away.</summary>
        internal static DeviceRecord Reachable(VapixDevice device)
        {
            var state = Of(device);
            if (state.IsRestarting)
            {
                throw new NoContactException($"{device} does not answer: it is restarting.");
            }

            return state;
        }

        /// <summary>
        /// Checks the caller's credentials against the users the device holds, as the device would; a
        /// factory-new device (no users yet) answers only that its first user must be set up.
        /// </summary>
        internal static DeviceRecord Authorized(VapixDevice device)
        {
            var state = Reachable(device);
            lock (state)
            {
                var users = state.Get<List<Users.User>>();
                if (users.Count == 0)
                {
                    throw new UserSetupRequiredException($"{device} has no users yet: its first user must be set up.");
                }

                // A request the cloud relay carried (it let in the relay's own credentials) is made with
                // the credentials the device's agent was given.
                var direct = string.Equals(state.Address, device.Address, StringComparison.OrdinalIgnoreCase) || Devices.TryGetValue($"{device.Address}:{device.Port}", out var served) && served == state;
                var credentials = direct ? device.Credentials
                    : state.Load(Applications.DeploymentAgent.CredentialsKey, new NetworkCredential());
                if (credentials != null &&
                    !users.Any(u => u.Name == credentials.UserName && u.Password == credentials.Password))
                {
                    throw new InvalidCredentialsException($"Invalid credentials for {device}.");
                }
            }

            return state;
        }
    }

    public class DeviceRecord
    {
        private readonly Dictionary<Type, object> parts = new Dictionary<Type, object>();
        private readonly Dictionary<string, object> saved = new Dictionary<string, object>();
        private DateTime awayUntil;

        internal DeviceRecord(string address)
        {
            this.Address = address;
            DeviceDefaults.Apply(this);
        }

        /// <summary>A restart begins (an application running on the device sees it go).</summary>
        internal event Action Restarting;

        public string Address { get; }

        /// <summary>The device's parameters by full name (Group.Name, without the root prefix).</summary>
        public SortedDictionary<string, string> Parameters { get; } = new SortedDictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        /// <summary>A piece of state one client keeps on the device (its users, disks, rules ...).</summary>
        public T Get<T>() where T : new()
        {
            lock (this)
            {
                if (!this.parts.TryGetValue(typeof(T), out var part))
                {
                    part = new T();
                    this.parts[typeof(T)] = part;
                }

                return (T)part;
            }
        }

        /// <summary>
        /// The definitions (type, range, allowed values) of parameters by full name; a parameter
        /// without one is defined by the plainest type its value allows.
        /// </summary>
        public IDictionary<string, Param.ParameterDefinitions.Parameter> Definitions { get; } = new Dictionary<string, Param.ParameterDefinitions.Parameter>(StringComparer.OrdinalIgnoreCase);

        /// <summary>The calls the device took that change nothing a client reads back (autofocus ...), in order.</summary>
        public IList<string> Calls { get; } = new List<string>();

        /// <summary>How long a restart keeps the device away.</summary>
        public static TimeSpan RestartTime { get; } = TimeSpan.FromMilliseconds(500);

        /// <summary>The restarts the device has begun.</summary>
        public int Restarts { get; private set; }

        public bool IsRestarting
        {
            get
            {
                lock (this)
                {
                    return DateTime.UtcNow < this.awayUntil;
                }
            }
        }

        /// <summary>Takes the device away for the restart's time; it then answers again, with its state kept.</summary>
        internal void Restart()
        {
            lock (this)
            {
                this.Restarts++;
                this.awayUntil = DateTime.UtcNow + RestartTime;
            }

            this.Restarting?.Invoke();
        }

        /// <summary>Keeps the last value the device was given under a name (a configuration set).</summary>
        public void Save(string key, object value)
        {
            lock (this)
            {
                this.saved[key] = value;
            }
        }

        /// <summary>The last value the device was given under a name, or the fallback when none was.</summary>
        public T Load<T>(string key, T fallback = default(T))
        {
            lock (this)
            {
                return this.saved.TryGetValue(key, out var value) ? (T)value : fallback;
            }
        }

        /// <summary>A list the device keeps under a name (its rules, disks, shares ...), made empty on first use.</summary>
        public List<T> Items<T>(string key)
        {
            lock (this)
            {
                if (!this.saved.TryGetValue(key, out var items))
                {
                    items = new List<T>();
                    this.saved[key] = items;
                }

                return (List<T>)items;
            }
        }

        internal void Record(string call)
        {
            lock (this)
            {
                this.Calls.Add(call);
            }
        }

        /// <summary>The parameters whose names match a name, where '*' stands for any index.</summary>
        public IEnumerable<KeyValuePair<string, string>> Matching(string name)
        {
            var full = Param.ParameterDefinitions.Path.ParameterPath.Full(name);
            if (!full.Contains('*'))
            {
                var exact = this.Parameters.Where(p => string.Equals(p.Key, full, StringComparison.OrdinalIgnoreCase) ||
                    p.Key.StartsWith(full + ".", StringComparison.OrdinalIgnoreCase)).ToList();
                return exact;
            }

            var pattern = new Regex("^" + Regex.Escape(full).Replace("\\*", "[^.]*") + "(\\..*)?$", RegexOptions.IgnoreCase);
            return this.Parameters.Where(p => pattern.IsMatch(p.Key)).ToList();
        }
    }
}
