/*
 * Routes reads and writes of typed settings to one of three repositories, chosen by the scope
 * interface the setting object implements. The setting's runtime type short name is the storage
 * key, so two setting classes with the same short name in different namespaces map to the same key
 * within a scope. The user and user-site repositories are wrapped in Lazy, so each is only created
 * on the first access to a setting of its scope, while the application repository arrives ready at
 * construction.
 */
using System;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Common.Settings;

namespace CameraCompanion.Settings.Private
{
    internal class SettingsService : ISettingsService
    {
        private readonly IApplicationSettingsRepository applicationSettingsRepository;
        private readonly Lazy<IUserSettingsRepository> userSettingsRepository;
        private readonly Lazy<IUserSiteSettingsRepository> userSiteSettingsRepository;

        public SettingsService(IApplicationSettingsRepository applicationSettingsRepository,
            Lazy<IUserSettingsRepository> userSettingsRepository,
            Lazy<IUserSiteSettingsRepository> userSiteSettingsRepository)
        {
            this.applicationSettingsRepository = applicationSettingsRepository;
            this.userSettingsRepository = userSettingsRepository;
            this.userSiteSettingsRepository = userSiteSettingsRepository;
        }

        public T ReadSetting<T>(IReadSetting<T> setting, T defaultValue)
        {
            // Scopes are tested from narrowest to widest, so a setting implementing several scope
            // interfaces goes to the first match: user-site, then user, then application.
            if (setting is IUserSiteSetting<T>)
            {
                return userSiteSettingsRepository.Value.ReadSetting(setting.GetType().Name, defaultValue);
            }

            if (setting is IUserSetting<T>)
            {
                return userSettingsRepository.Value.ReadSetting(setting.GetType().Name, defaultValue);
            }

            if (setting is IApplicationSetting<T>)
            {
                return applicationSettingsRepository.ReadSetting(setting.GetType().Name, defaultValue);
            }

            // A setting with none of the three scope interfaces ends in a thrown exception; the
            // default value is not returned in that case.
            throw Asserter.FailException($"Unknown scope of setting {setting.GetType().Name}");
        }

        public void WriteSetting<T>(IReadSetting<T> setting, T value)
        {
            // The setting's type name is logged before the scope is resolved, so a failing write
            // still leaves a start entry.
            Log.Info("Start write of: {0}", setting.GetType().Name);

            // Same scope precedence as ReadSetting: user-site first, then user, then application.
            if (setting is IUserSiteSetting<T>)
            {
                userSiteSettingsRepository.Value.WriteSetting(setting.GetType().Name, value);
            }
            else  if (setting is IUserSetting<T>)
            {
                userSettingsRepository.Value.WriteSetting(setting.GetType().Name, value);
            }
            else  if (setting is IApplicationSetting<T>)
            {
                applicationSettingsRepository.WriteSetting(setting.GetType().Name, value);
            }
            else
            {
                Asserter.Fail($"Unknown scope of setting {setting.GetType().Name}");
            }

            Log.Debug("Completed write of: {0}", setting.GetType().Name);
        }
    }
}
