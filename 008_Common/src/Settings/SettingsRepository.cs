/*
 * Keeps one XML settings document in memory, loads it lazily from the handler's file, and writes
 * it back after every change. Each setting is an element named after the setting and holds the
 * XmlSerializer text of its value, under a root element that subclasses can choose; the base uses
 * the first group element. Loading compares the file's version attribute with the current version,
 * upgrading older files and resetting unreadable ones to an empty document. Every member that
 * touches the document locks the same object, and C# locks are re-entrant, so nested calls such as
 * getter to Load or WriteSetting to Save do not deadlock.
 */
namespace Common.Settings
{
    using global::System;
    using global::System.Globalization;
    using global::System.Linq;
    using global::System.Runtime.Serialization;

    using Telvonex.Core.Logging;

    using global::System.Xml;
    using global::System.Xml.Linq;

    using static Telvonex.Core.Contracts.Parameter;

    public class SettingsRepository : ISettingsRepository
    {
        private readonly ISettingsFileHandler settingsFileHandler;

        private readonly ISettingsUpgradeService settingsUpgradeService;

        private readonly ISettingsVersion currentSettingsVersion;

        /// <summary>
        /// Shared with subclasses through SyncRoot, so their document changes are serialized with
        /// the ones made here.
        /// </summary>
        private readonly object syncRoot = new object();

        /// <summary>
        /// Null until first access. The SettingsDoc getter fills it by calling Load.
        /// </summary>
        private XDocument settingsDoc;

        public SettingsRepository(ISettingsFileHandler settingsFileHandler, ISettingsSerializer settingsSerializer, ISettingsUpgradeService settingsUpgradeService, ISettingsVersion settingsVersion)
        {
            this.settingsFileHandler = settingsFileHandler;
            SettingsSerializer = settingsSerializer;
            this.settingsUpgradeService = settingsUpgradeService;
            currentSettingsVersion = settingsVersion;
            Description = string.Empty;
        }

        /// <summary>
        /// Written into the root description attribute by Reset and by upgrades. It stays empty
        /// unless a subclass sets it.
        /// </summary>
        public string Description { get; protected set; }

        protected object SyncRoot
        {
            get { return syncRoot; }
        }

        protected XDocument SettingsDoc
        {
            get
            {
                lock (SyncRoot)
                {
                    // Load assigns the document, either from the file or, on the errors it
                    // handles, through Reset.
                    if (settingsDoc == null)
                    {
                        Load();
                    }

                    return settingsDoc;
                }
            }

            private set
            {
                lock (SyncRoot)
                {
                    settingsDoc = value;
                }
            }
        }

        protected ISettingsSerializer SettingsSerializer { get; private set; }

        /// <summary>
        /// Returns defaultValue when the root element or the setting is missing, or when the stored
        /// XML cannot be deserialized into T. A corrupt entry therefore only logs a warning, and
        /// the file is left as it is.
        /// </summary>
        public T ReadSetting<T>(string settingName, T defaultValue)
        {
            lock (SyncRoot)
            {
                var xmlValue = ReadSetting(settingName);
                if (xmlValue != null)
                {
                    try
                    {
                        return SettingsSerializer.Deserialize<T>(xmlValue);
                    }
                    catch (SerializationException e)
                    {
                        Log.Warn("The setting {0} (type: {1}) seems to be corrupt in the settings file. Could not be deserialized. The default value is returned instead. Exception {2}.", settingName, typeof(T), e);
                        return defaultValue;
                    }
                }
                
                return defaultValue;
            }
        }

        /// <summary>
        /// Replaces the setting's element with a new one and saves the whole file. A null value
        /// only removes the element, so writing null deletes a stored setting.
        /// </summary>
        public void WriteSetting<T>(string settingName, T settingsValue)
        {
            lock (SyncRoot)
            {
                // The root is looked up again after creation because CreateSettingsRootElement may
                // decline to create one, as the grouped repository does when it has no group id.
                if (GetSettingsRootElement() == null)
                {
                    CreateSettingsRootElement();
                }

                var rootElement = GetSettingsRootElement();
                if (rootElement == null)
                {
                    Log.Error("Settings root element is null. Could not find or create it. Setting: {0}", settingName);
                    return;
                }

                var settingsElement = rootElement.Elements(settingName).FirstOrDefault();
                if (settingsElement != null)
                {
                    Log.Debug("Remove existing setting");
                    settingsElement.Remove();
                }

                if (settingsValue != null)
                {
                    try
                    {
                        var serializedString = SettingsSerializer.Serialize(settingName, settingsValue);

                        // Example: a setting Volume with value 5 serializes to an int element
                        // holding 5 and is stored as <Volume><int>5</int></Volume>.
                        settingsElement = new XElement(settingName, XElement.Parse(serializedString));

                        rootElement.Add(settingsElement);
                    }
                    catch (SerializationException e)
                    {
                        // By this point the old element has already been removed from the
                        // document. The file is not saved now, but the next Save writes the
                        // document without it.
                        Log.Error("Unable to serialize setting {0}", e);
                        return;
                    }
                }

                Save();
            }
        }

        /// <summary>
        /// Reads the file into the document and settles its version: an older file is upgraded and
        /// saved at once, while a newer one is kept unchanged. A missing, unparsable or versionless
        /// file, or one that fails with an IO or unsupported-path error, is replaced through Reset,
        /// which also overwrites the file on disk.
        /// </summary>
        public void Load()
        {
            lock (SyncRoot)
            {
                if (settingsFileHandler.SettingsFileExists())
                {
                    try 
                    {
                        Log.Info("Start reading {0}", settingsFileHandler.FilePath);
                        using (var reader = settingsFileHandler.CreateTextReader())
                        {
                            SettingsDoc = XDocument.Load(reader);
                            Log.Info("Completed reading {0}", settingsFileHandler.FilePath);
                        }

                        // A version attribute that is missing or not an integer throws
                        // FormatException here, which is caught below.
                        var settingsVersion = ReadSettingsVersion(SettingsDoc);
                        // Example: with current version 3, a file at version 1 is upgraded and
                        // saved, while a file at version 4 is kept as loaded and only logged.
                        if (currentSettingsVersion.Value > settingsVersion)
                        {
                            Log.Info("Upgrade of settings needed.");
                            SettingsDoc = settingsUpgradeService.Upgrade(SettingsDoc, Description, settingsVersion, currentSettingsVersion.Value);
                            Save();
                        }
                        else if (currentSettingsVersion.Value < settingsVersion)
                        {
                            Log.Info("The settings in loaded settings file is higher than excpected. Probably because of an application downgrade. The settings will be loaded and settings that are " +
                                     "compatible will be used. In other cases default values will be used. this will be logged as warnings.");
                        }
                    }
                    catch (XmlException e)
                    {
                        Log.Info("The settingsfile was either just created or corrupt, no settings loaded. New settings will be created. Exception {0}", e);                       
                        Reset();
                    }
                    catch (FormatException e)
                    {
                        Log.Warn("The settingsfile was corrupt, no root element or noversion found. New settings  will be created. Exception {0}", e);                        
                        Reset();
                    }
                    catch (global::System.IO.IOException e)
                    {
                        Log.Warn("Exception trying to load settings file. New settings will be created. Exception {0}", e);
                        Reset();
                    }
                    catch (NotSupportedException e)
                    {
                        Log.Warn("Exception trying to load settings file. New settings will be created. Exception {0}", e);
                        Reset();
                    }
                }
                else
                {
                    Log.Info("No previous settingsfile exists.");
                    Reset();
                }
            }
        }

        public void Save()
        {
            lock (SyncRoot)
            {
                // Nothing is written when the directory cannot be found or created, so the changes
                // exist only in memory.
                if (settingsFileHandler.CreateSettingsPathIfNotExists())
                {
                    lock (SyncRoot)
                    {
                        try
                        {
                            Log.Info("Start writing {0}", settingsFileHandler.FilePath);
                            // The writer overwrites the file. Access, security and IO errors are
                            // logged and leave the in-memory document as it is.
                            using (var writer = settingsFileHandler.CreateTextWriter())
                            {
                                SettingsDoc.Save(writer);
                                Log.Info("Completed writing {0}", settingsFileHandler.FilePath);
                            }

                            return;
                        }
                        catch (UnauthorizedAccessException e)
                        {
                            Log.Warn("Unable to save settings to file. Exception {0}.", e);
                        }
                        catch (global::System.Security.SecurityException e)
                        {
                            Log.Warn("Unable to save settings to file. Exception {0}.", e);
                        }
                        catch (global::System.IO.IOException e)
                        {
                            Log.Warn("Unable to save settings to file. Exception {0}.", e);
                        }
                    }
                }
                else
                {
                    Log.Warn("Failed to save settings to file, could not read/create settings path.");
                }
            }
        }

        /// <summary>
        /// Replaces the document with an empty settings root carrying the current version and the
        /// description, then saves it. Any settings held before are lost in memory and, if the save
        /// succeeds, on disk.
        /// </summary>
        public void Reset()
        {
            lock (SyncRoot)
            {
                var xmlValue = currentSettingsVersion.Value.ToString(CultureInfo.InvariantCulture);
                var versionAttribute = new XAttribute("version", xmlValue);
                var descriptionAttribute = new XAttribute("description", Description);
                SettingsDoc = new XDocument(
                    new XDeclaration("1.0", "UTF-16", "yes"),
                    new XElement(
                        "settings",
                        versionAttribute, descriptionAttribute));

                Save();
            }
        }

        /// <summary>
        /// Returns the inner XML of the first element with this name anywhere below the current
        /// root, or null when the root or the element is missing. ReadSetting&lt;T&gt; turns null
        /// into the default value.
        /// </summary>
        public string ReadSetting(string settingName)
        {
            lock (SyncRoot)
            {
                XElement rootElement = GetSettingsRootElement();
                if (rootElement == null)
                {
                    return null;
                }

                if (rootElement.Descendants(settingName).FirstOrDefault() == null)
                {
                    return null;
                }

                return InnerXml(rootElement.Descendants(settingName).FirstOrDefault());
            }
        }

        /// <summary>
        /// Subclasses override this method and CreateSettingsRootElement to choose another parent
        /// element for all settings. The base uses the first group element under the root.
        /// </summary>
        protected virtual XElement GetSettingsRootElement()
        {
            lock (SyncRoot)
            {
                return SettingsDoc.Root.Elements("group").FirstOrDefault();
            }
        }

        /// <summary>
        /// Called by WriteSetting when no root is found. It adds an empty group element so later
        /// lookups find it.
        /// </summary>
        protected virtual void CreateSettingsRootElement()
        {
            lock (SyncRoot)
            {
                var settingRootElement = new XElement("group");

                SettingsDoc.Root.Add(settingRootElement);
            }
        }

        /// <summary>
        /// Strips the outer tags by text replacement:
        /// &lt;Volume&gt;&lt;int&gt;5&lt;/int&gt;&lt;/Volume&gt; becomes &lt;int&gt;5&lt;/int&gt;
        /// once &lt;Volume&gt; and &lt;/Volume&gt; are removed. Formatting is disabled so no
        /// indentation sits between the tags.
        /// </summary>
        protected static string InnerXml(XElement element)
        {
            return element.ToString(SaveOptions.DisableFormatting).Trim().Replace(string.Format(CultureInfo.InvariantCulture, "<{0}>", element.Name), string.Empty).Trim().Replace(string.Format(CultureInfo.InvariantCulture, "</{0}>", element.Name), string.Empty).Trim();
        }

        /// <summary>
        /// Throws FormatException when the root or its version attribute is missing. int.Parse does
        /// the same for non-numeric text, and Load handles both by resetting.
        /// </summary>
        private static int ReadSettingsVersion(XDocument settings)
        {
            if (settings.Root == null || settings.Root.Attribute("version") == null ||settings.Root.Attribute("version").Value == null)
            {
                throw new FormatException("The settings document has not the the expected format");
            }

            return int.Parse(settings.Root.Attribute("version").Value, CultureInfo.InvariantCulture);
        }
    }
}
