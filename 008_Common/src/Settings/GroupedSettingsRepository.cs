/*
 * Keeps several independent sets of settings in one file, each stored as a group element with id
 * and name attributes directly under the document root. Reads and writes from the base repository
 * go to the group selected by the current id. The base class drives loading, saving and
 * serialization. This class only overrides how the settings root element is found and created, so
 * base ReadSetting and WriteSetting calls work inside the current group. Rename and remove edit
 * group elements directly and then save the file, all under the base class's lock.
 */
namespace Common.Settings
{
    using global::System.Collections.Generic;

    using global::System.Linq;

    using Telvonex.Core.Logging;

    using global::System.Xml.Linq;

    using static Telvonex.Core.Contracts.Parameter;

    public class GroupedSettingsRepository : SettingsRepository, IGroupedSettingsRepository
    {
        private const string Group = "group";

        private const string Id = "id";

        private const string Name = "name";

        /// <summary>
        /// Id of the group that base reads and writes go to. With an empty id no group is created,
        /// so writes are logged as errors and reads return their defaults.
        /// </summary>
        private string currentGroupId;

        private string currentGroupName;

        public GroupedSettingsRepository(ISettingsFileHandler settingsFileHandler, ISettingsSerializer settingsSerializer, ISettingsUpgradeService settingsUpgradeService, ISettingsVersion settingsVersion, string currentSettingsGroupName, string currentSettingsGroupId)
            : base(settingsFileHandler, settingsSerializer, settingsUpgradeService, settingsVersion)
        {
            currentGroupId = currentSettingsGroupId;
            currentGroupName = currentSettingsGroupName;
        }

        /// <summary>
        /// Only switches the target group in memory. No group element is created and no file is
        /// written until the next WriteSetting.
        /// </summary>
        public void SetSettingsGroup(string id, string name)
        {
            lock (SyncRoot)
            {
                currentGroupId = id;
                currentGroupName = name;
            }
        }

        public void RenameSettingsGroup(string id, string newGroupName)
        {
            lock (SyncRoot)
            {
                if (SettingsDoc == null)
                {
                    Load();
                }

                var groupElement = GetGroupElementById(id);                
                if (groupElement != null)
                {
                    groupElement.Attribute(Name).Value = newGroupName;
                }

                // Saves even when no group with that id was found, which rewrites the file without
                // changes.
                Save();
            }
        }

        public void RemoveSettingsGroup(string id)
        {
            lock (SyncRoot)
            {
                if (SettingsDoc == null)
                {
                    Load();
                }

                var groupElement = GetGroupElementById(id);
                if (groupElement != null)
                {
                    groupElement.Remove();
                }

                Save();
            }
        }

        protected override XElement GetSettingsRootElement()
        {
            lock (SyncRoot)
            {
                return GetGroupElementById(currentGroupId);
            }
        }

        protected override void CreateSettingsRootElement()
        {
            lock (SyncRoot)
            {
                // With no current id nothing is created, so the base WriteSetting finds no root
                // and returns without saving.
                if (!string.IsNullOrEmpty(currentGroupId))
                {
                    CreateSettingsRootElement(currentGroupId, currentGroupName);
                }
            }
        }

        protected XElement CreateSettingsRootElement(string id, string name)
        {
            lock (SyncRoot)
            {
                var idAttribute = new XAttribute(Id, id);
                var nameAttribute = new XAttribute(Name, name);
                var groupElement = new XElement(Group, idAttribute, nameAttribute);

                // New groups are appended after existing ones without checking for a duplicate id.
                // Lookup by id returns the first match.
                SettingsDoc.Root.Add(groupElement);

                return groupElement;
            }
        }

        protected XElement GetGroupElementById(string id)
        {            
            // Ordinal, case-sensitive match on the id attribute. For example, "A1" does not find a
            // group whose id is "a1".
            return SettingsDoc.Root.Elements(Group).FirstOrDefault(group => id.Equals(group.Attribute(Id).Value, global::System.StringComparison.Ordinal)); 
        }

        protected IEnumerable<XElement> GetAllGroupElements()
        {            
            return SettingsDoc.Root.Elements(Group);
        }

        /// <summary>
        /// Unlike the base WriteSetting, this writes into any given container and never saves. The
        /// caller must call Save to persist the change.
        /// </summary>
        protected void WriteSetting<T>(XContainer rootElement, string settingName, T settingsValue)
        {
            RequiresNotNull(rootElement);

            lock (SyncRoot)
            {
                // Removing before adding keeps at most one element per setting name in the
                // container.
                var settingsElement = rootElement.Elements(settingName).FirstOrDefault();
                if (settingsElement != null)
                {
                    Log.Debug("Remove existing setting");
                    settingsElement.Remove();
                }

                try
                {
                    var serializedString = SettingsSerializer.Serialize(settingName, settingsValue);

                    settingsElement = new XElement(settingName, XElement.Parse(serializedString));

                    rootElement.Add(settingsElement);
                }
                catch (global::System.Runtime.Serialization.SerializationException e)
                {
                    Log.Error("Unable to serialize setting {0}", e);
                }
            }
        }
    }
}
