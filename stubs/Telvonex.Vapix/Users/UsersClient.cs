// Stand-in for the maker's Vapix users client (pwdgrp.cgi): the user accounts a device keeps.
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Telvonex.Vapix.Users
{
    public enum UserGroup
    {
        Root,
        Admin,
        AdminGroup,
        operater,
        ViewerActiveControl
    }

    public enum PrimaryUserGroup
    {
        Undefined,
        Root
    }

    public class User
    {
        public User(string name, UserGroup userGroup, bool ptzControl, string password, PrimaryUserGroup primarygroup = PrimaryUserGroup.Undefined)
        {
            this.Name = name;
            this.UserGroup = userGroup;
            this.PtzControl = ptzControl;
            this.Password = password;
            this.PrimaryGroup = primarygroup;
        }

        public string Name { get; }

        public UserGroup UserGroup { get; }

        public bool PtzControl { get; }

        public string Password { get; internal set; }

        public PrimaryUserGroup PrimaryGroup { get; }
    }

    public interface IUsersClient
    {
        Task<IEnumerable<User>> ListAllUsersAsync(VapixDevice device, CancellationToken ct);

        Task AddUserAsync(VapixDevice device, User user, CancellationToken ct, bool strictPasswordCheck = false);

        Task UpdatePasswordAsync(VapixDevice device, string userName, string password, CancellationToken ct);

        Task RemoveUserAsync(VapixDevice device, string userName, CancellationToken ct);
    }

    internal class UsersClient : IUsersClient
    {
        public Task<IEnumerable<User>> ListAllUsersAsync(VapixDevice device, CancellationToken ct)
        {
            var users = DeviceHost.Authorized(device).Get<List<User>>();
            lock (users)
            {
                return Task.FromResult<IEnumerable<User>>(users.ToList());
            }
        }

        /// <summary>A device with no users yet takes its first user from anyone.</summary>
        public Task AddUserAsync(VapixDevice device, User user, CancellationToken ct, bool strictPasswordCheck = false)
        {
            var users = DeviceHost.Reachable(device).Get<List<User>>();
            lock (users)
            {
                if (users.Count > 0)
                {
                    DeviceHost.Authorized(device);
                }

                if (users.Any(u => u.Name == user.Name))
                {
                    throw new VapixException($"User {user.Name} already exists on {device}.");
                }

                users.Add(user);
            }

            return Task.CompletedTask;
        }

        public Task UpdatePasswordAsync(VapixDevice device, string userName, string password, CancellationToken ct)
        {
            var users = DeviceHost.Authorized(device).Get<List<User>>();
            lock (users)
            {
                var user = users.FirstOrDefault(u => u.Name == userName) ?? throw new VapixException($"No user {userName} on {device}.");
                user.Password = password;
            }

            return Task.CompletedTask;
        }

        public Task RemoveUserAsync(VapixDevice device, string userName, CancellationToken ct)
        {
            var users = DeviceHost.Authorized(device).Get<List<User>>();
            lock (users)
            {
                users.RemoveAll(u => u.Name == userName);
            }

            return Task.CompletedTask;
        }
    }
}
