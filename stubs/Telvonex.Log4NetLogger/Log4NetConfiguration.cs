// Stand-in for the maker's log4net setup library (Telvonex.Log4NetLogger): a log4net configuration from a template file, resolved, overridden per appender and activated.
using System;
using System.IO;
using System.Linq;
using System.Xml;
using log4net;
using log4net.Config;

namespace Telvonex.Log4NetLogger
{
    /// <summary>
    /// A log4net configuration text holding the placeholders ${AppName} and ${LogFolder}. It is read
    /// from the named file in the data folder, else beside the program, else the built-in default.
    /// </summary>
    public class Log4NetConfigurationTemplate
    {
        internal const string DefaultTemplate =
@"<log4net>
  <appender name=""DetailedFileAppender"" type=""log4net.Appender.RollingFileAppender"">
    <file value=""${LogFolder}/${AppName}.log"" />
    <appendToFile value=""true"" />
    <rollingStyle value=""Size"" />
    <maximumFileSize value=""10MB"" />
    <maxSizeRollBackups value=""5"" />
    <threshold value=""INFO"" />
    <layout type=""log4net.Layout.PatternLayout"">
      <conversionPattern value=""%date [%thread] %-5level %logger - %message%newline"" />
    </layout>
  </appender>
  <root>
    <level value=""ALL"" />
    <appender-ref ref=""DetailedFileAppender"" />
  </root>
</log4net>";

        private readonly string text;

        private Log4NetConfigurationTemplate(string text)
        {
            this.text = text;
        }

        public static Log4NetConfigurationTemplate GetConfigurationTemplate(string fileName, string dataFolder)
        {
            var candidates = new[] { Path.Combine(dataFolder ?? string.Empty, fileName), Path.Combine(AppContext.BaseDirectory, fileName) };
            var found = candidates.FirstOrDefault(File.Exists);
            return new Log4NetConfigurationTemplate(found != null ? File.ReadAllText(found) : DefaultTemplate);
        }

        public Log4NetConfiguration Resolve(string appName, string logFolder)
        {
            var resolved = this.text.Replace("${AppName}", appName).Replace("${LogFolder}", logFolder);
            var document = new XmlDocument();
            document.LoadXml(resolved);
            return new Log4NetConfiguration(document);
        }
    }

    public class Log4NetConfiguration
    {
        private readonly XmlDocument document;

        internal Log4NetConfiguration(XmlDocument document)
        {
            this.document = document;
        }

        public void Activate()
        {
            var repository = LogManager.GetRepository(typeof(Log4NetConfiguration).Assembly);
            repository.ResetConfiguration();
            XmlConfigurator.Configure(repository, (XmlElement)this.document.DocumentElement.CloneNode(true));
        }

        public void OverrideThresholdForAppender(string appenderName, string level)
        {
            this.SetAppenderValue(appenderName, "threshold", level);
        }

        public void OverrideMaximumFileSizeForAppender(string appenderName, string maximumFileSize)
        {
            this.SetAppenderValue(appenderName, "maximumFileSize", maximumFileSize);
        }

        public void OverrideMaximumHistoryFileAmountForAppender(string appenderName, string amount)
        {
            this.SetAppenderValue(appenderName, "maxSizeRollBackups", amount);
        }

        private void SetAppenderValue(string appenderName, string element, string value)
        {
            var appender = this.document.SelectSingleNode($"/log4net/appender[@name='{appenderName}']") as XmlElement
                ?? throw new InvalidOperationException($"No appender {appenderName} in the log4net configuration.");
            var node = appender.SelectSingleNode(element) as XmlElement;
            if (node == null)
            {
                node = this.document.CreateElement(element);
                appender.AppendChild(node);
            }

            node.SetAttribute("value", value);
        }
    }
}
