/*
 * Reads values from the current-user or local-machine hive, and writes and deletes values only
 * under the current user. The application key is chosen once in the constructor, using the preview
 * key name when the feature toggle reports a preview build. The read and write helpers catch
 * security, authorization and IO failures and log a warning, so a failed read returns null and a
 * failed write has no effect. TimeSettingsRegistryReader uses the local-machine read to get the
 * system's daylight saving auto-adjust setting.
 */
using System;
using System.IO;
using System.Security;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using Common.FeatureToggling;
using Microsoft.Win32;

namespace Common.OS.Private
{
    [SingleInstance]
    internal sealed class RegistryService : IRegistryService
    {
        /// <summary>
        /// Fixed for the lifetime of the instance.
        /// </summary>
        private readonly string applicationKey;

        public RegistryService(IFeatureToggleService featureToggleService)
        {
            applicationKey = featureToggleService.IsRunningPreview ? RegistryKeyHelper.PreviewApplicationKeyName : RegistryKeyHelper.ApplicationKeyName;
        }

        public object ReadLocalMachine(string key, string subKeyName)
        {
            return ReadHelper(RegistryHive.LocalMachine, key, subKeyName);
        }

        public object ReadApplicationKey(string subKeyName)
        {
            return ReadHelper(RegistryHive.CurrentUser, applicationKey, subKeyName);
        }

        public void WriteToApplicationKey(string subKeyName, object value)
        {
            WriteHelper(applicationKey, subKeyName, value);
        }

        /// <summary>
        /// keyName is relative to the current-user hive.
        /// </summary>
        public void WriteToCurrentUser(string keyName, string subKeyName, object value)
        {
            WriteHelper(keyName, subKeyName, value);
        }

        /// <summary>
        /// A missing key does nothing. A missing value makes DeleteValue throw ArgumentException,
        /// and no exception is caught here, unlike in the helpers.
        /// </summary>
        public void DeleteFromCurrentUser(string keyName, string subKeyName)
        {
            using RegistryKey registryKey = Registry.CurrentUser.OpenSubKey(keyName, true);
            registryKey?.DeleteValue(subKeyName);
        }

        /// <summary>
        /// Only CurrentUser and LocalMachine map to a root; any other hive, a missing key or a
        /// missing value gives null.
        /// </summary>
        private static object ReadHelper(RegistryHive hive, string keyName, string subkeyName)
        {
            try
            {
                RegistryKey root = hive switch
                {
                    RegistryHive.CurrentUser => Registry.CurrentUser,
                    RegistryHive.LocalMachine => Registry.LocalMachine,
                    _ => null
                };

                using RegistryKey registryKey = root?.OpenSubKey(keyName);

                return registryKey?.GetValue(subkeyName);
            }
            catch (SecurityException e)
            {
                Log.Warn($"No permission to read registry key: {keyName} value: {subkeyName}, {e}");
            }
            catch (UnauthorizedAccessException e)
            {
                Log.Warn($"Not authorized to read registry key: {keyName} value: {subkeyName}, {e}");
            }
            catch (IOException e)
            {
                Log.Warn($"IO exception when read registry key: {keyName} value: {subkeyName}, {e}");
            }

            return null;
        }

        /// <summary>
        /// Opens the key writable and creates it if absent. SetValue infers the value kind from the
        /// object type, so an int is stored as a DWORD and a string as a string.
        /// </summary>
        private static void WriteHelper(string keyName, string subkeyName, object value)
        {
            try
            {
                using RegistryKey registryKey = Registry.CurrentUser.OpenSubKey(keyName, true)
                                                ?? Registry.CurrentUser.CreateSubKey(keyName);

                registryKey?.SetValue(subkeyName, value);
            }
            catch (SecurityException e)
            {
                Log.Warn($"No permission to write to registry: {keyName}, {e}");
            }
            catch (UnauthorizedAccessException e)
            {
                Log.Warn($"Not authorized to write to registry key: {keyName} value: {subkeyName}, {e}");
            }
            catch (IOException e)
            {
                Log.Warn($"IO error when writing to registry key: {keyName} value: {subkeyName}, {e}");
            }
        }
    }

    internal class TimeSettingsRegistryReader : ITimeSettingsRegistryReader
    {
        private const string TimeZoneInformationKey = @"SYSTEM\CurrentControlSet\Control\TimeZoneInformation";
        private const string DisableAutoDaylightSubKey = "DisableAutoDaylightTimeSet";
        /// <summary>
        /// A DisableAutoDaylightTimeSet value of 0 means automatic daylight saving adjustment is
        /// on.
        /// </summary>
        private const int IsEnabled = 0;

        private readonly IRegistryService registryService;

        public TimeSettingsRegistryReader(IRegistryService registryService)
        {
            this.registryService = registryService;
        }

        /// <summary>
        /// A DWORD is returned as an int. Example: 0 gives true and 1 gives false, while a missing,
        /// unreadable or non-int value gives true.
        /// </summary>
        public bool IsAutomaticallyAdjustClockForDstEnabled()
        {
            object value = registryService.ReadLocalMachine(TimeZoneInformationKey, DisableAutoDaylightSubKey);
            if (value is int intValue)
            {
                return intValue == IsEnabled;
            }

            return true;
        }
    }
}
