/*
 * Tests of how settings are saved to XML files and read back. Each Resolve builds a new container,
 * so each repository reads the file again from disk rather than sharing memory. Tests write the
 * file directly to cover damaged, versionless, older and newer files, and per-site settings are
 * kept apart by site ID.
 */
using System;
using System.IO;
using System.Xml.Linq;
using Autofac;
using Common.Settings;
using Xunit;

namespace Tests.Common
{
    /// <summary>
    /// Settings files through Common's repositories. The product settings that give the folder, the
    /// file names, the version and the current site are implemented in 007 (not yet in the build):
    /// the smallest test doubles of their interfaces stand in for them.
    /// </summary>
    public sealed class SettingsRepositoryTests : IDisposable
    {
        /// <summary>
        /// A unique folder; it exists only once a file has been written, which is why Dispose
        /// checks for it.
        /// </summary>
        private readonly string directory = Path.Combine(Path.GetTempPath(), "settings-" + Guid.NewGuid().ToString("N"));

        private string ApplicationFile => Path.Combine(this.directory, "ApplicationSettings.xml");

        public void Dispose()
        {
            if (Directory.Exists(this.directory))
            {
                Directory.Delete(this.directory, true);
            }
        }

        [Fact]
        public void SettingSavedByOneRepositoryIsReadBackByANewOneFromTheSameFile()
        {
            // The write and the read come from separate containers, so the value must have gone
            // through the file.
            this.Resolve<IApplicationSettingsRepository>().WriteSetting("Size", 5);

            Assert.Equal(5, this.Resolve<IApplicationSettingsRepository>().ReadSetting("Size", 0));
        }

        [Fact]
        public void MissingFileGivesTheDefaultAndIsCreatedWithTheCurrentVersion()
        {
            // Reading from a missing file returns the default and creates the file, so
            // XDocument.Load succeeds on the next line.
            Assert.Equal(7, this.Resolve<IApplicationSettingsRepository>().ReadSetting("Size", 7));

            var root = XDocument.Load(this.ApplicationFile).Root;
            // Version "2" comes from the Version class below.
            Assert.Equal("2", root.Attribute("version").Value);
            Assert.Equal("ApplicationSettings", root.Attribute("description").Value);
        }

        [Theory]
        [InlineData("<settings version=\"2\"><group><Size><int>5</int></Size>")]
        [InlineData("<settings description=\"ApplicationSettings\"><group><Size><int>5</int></Size></group></settings>")]
        public void DamagedOrVersionlessFileIsReplacedByAnEmptyOne(string content)
        {
            this.WriteApplicationFile(content);

            Assert.Equal(7, this.Resolve<IApplicationSettingsRepository>().ReadSetting("Size", 7));
            Assert.Equal("2", XDocument.Load(this.ApplicationFile).Root.Attribute("version").Value);
        }

        [Fact]
        public void DamagedValueGivesTheDefaultAndKeepsTheOtherSettings()
        {
            // Size holds a string where an int is read, so the read fails over to the default 7.
            // Name, in the same group, still reads back.
            this.WriteApplicationFile("<settings version=\"2\"><group><Size><string>large</string></Size><Name><string>kept</string></Name></group></settings>");
            var repository = this.Resolve<IApplicationSettingsRepository>();

            Assert.Equal(7, repository.ReadSetting("Size", 7));
            Assert.Equal("kept", repository.ReadSetting("Name", string.Empty));
        }

        [Fact]
        public void OlderFileIsUpgradedWithoutItsSettingsWhileANewerOneIsKept()
        {
            // Version 1 is older than 2, so the file is discarded and rewritten at version 2.
            this.WriteApplicationFile("<settings version=\"1\"><group><Size><int>5</int></Size></group></settings>");
            Assert.Equal(7, this.Resolve<IApplicationSettingsRepository>().ReadSetting("Size", 7));
            Assert.Equal("2", XDocument.Load(this.ApplicationFile).Root.Attribute("version").Value);

            // Version 3 is newer than 2, so the file is kept and its value 5 is read.
            this.WriteApplicationFile("<settings version=\"3\"><group><Size><int>5</int></Size></group></settings>");
            Assert.Equal(5, this.Resolve<IApplicationSettingsRepository>().ReadSetting("Size", 7));
        }

        [Fact]
        public void PerSiteSettingIsReadBackOnlyForItsOwnSite()
        {
            this.Resolve<IUserSiteSettingsRepository>("a").WriteSetting("Volume", 30);

            Assert.Equal(30, this.Resolve<IUserSiteSettingsRepository>("a").ReadSetting("Volume", 0));
            // Site "b" reads through its own container and gets the default 0, not site "a"'s 30.
            Assert.Equal(0, this.Resolve<IUserSiteSettingsRepository>("b").ReadSetting("Volume", 0));
        }

        private void WriteApplicationFile(string content)
        {
            Directory.CreateDirectory(this.directory);
            File.WriteAllText(this.ApplicationFile, content);
        }

        /// <summary>
        /// Builds a new container on every call. siteId becomes the current settings group;
        /// application-level tests pass none.
        /// </summary>
        private T Resolve<T>(string siteId = null)
        {
            return CommonContainer.Build(
                builder =>
                {
                    builder.RegisterInstance(new DataPath(this.directory)).As<IApplicationDataPath>();
                    builder.RegisterInstance(new ApplicationFileName()).As<IApplicationSettingsFileName>();
                    builder.RegisterInstance(new UserSiteFileName()).As<IUserSiteSettingsFileName>();
                    builder.RegisterInstance(new Version()).As<ISettingsVersion>();
                    builder.RegisterInstance(new CurrentSite(siteId)).As<ICurrentSettingsGroupSetting>();
                },
                "Common.Settings.Private").Resolve<T>();
        }

        private sealed class DataPath : ProductSetting<string>, IApplicationDataPath
        {
            public DataPath(string path) : base(path)
            {
            }
        }

        private sealed class ApplicationFileName : ProductSetting<string>, IApplicationSettingsFileName
        {
            public ApplicationFileName() : base("ApplicationSettings.xml")
            {
            }
        }

        private sealed class UserSiteFileName : ProductSetting<string>, IUserSiteSettingsFileName
        {
            public UserSiteFileName() : base("UserSiteSettings.xml")
            {
            }
        }

        private sealed class Version : ProductSetting<int>, ISettingsVersion
        {
            public Version() : base(2)
            {
            }
        }

        private sealed class CurrentSite : ICurrentSettingsGroupSetting
        {
            public CurrentSite(string id)
            {
                // The site ID serves as both the group's ID and its name.
                this.Value = new SettingsGroupSerializable { Id = id, Name = id };
            }

            public SettingsGroupSerializable DefaultValue => null;

            public SettingsGroupSerializable Value { get; set; }

            /// <summary>
            /// WriteSetting and SetSettingsService do nothing, so Value lives only in this object.
            /// </summary>
            public void WriteSetting()
            {
            }

            public void SetSettingsService(ISettingsService settingsService)
            {
            }
        }
    }
}
