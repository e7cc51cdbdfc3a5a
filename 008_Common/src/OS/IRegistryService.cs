/*
 * Registry access split by scope. It reads from the local machine or an application key, writes to
 * the application key or the current user, and deletes from the current user.
 */
namespace Common.OS
{
    public interface IRegistryService
    {
        object ReadLocalMachine(string key, string subKeyName);

        object ReadApplicationKey(string subKeyName);

        void WriteToApplicationKey(string subKeyName, object value);

        /// <summary>
        /// Current-user writes take a key name, unlike application-key writes, which use one fixed
        /// key.
        /// </summary>
        void WriteToCurrentUser(string keyName, string subKeyName, object value);

        void DeleteFromCurrentUser(string keyName, string subKeyName);
    }
}
