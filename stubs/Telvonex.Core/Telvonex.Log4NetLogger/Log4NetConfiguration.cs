// Stand-in for the maker's log4net configuration helper (namespace Telvonex.Log4NetLogger, not part
// of this commit): a log4net configuration that the program adjusts and then activates.
namespace Telvonex.Log4NetLogger
{
    using System.Linq;
    using System.Xml;
    using System.Xml.Linq;
    using log4net;
    using log4net.Config;
    using Telvonex.Core.DependencyInjection;
    using Telvonex.Core.Logging;

    [ExcludeRegistration]
    public sealed class Log4NetConfiguration
    {
        private readonly XDocument document;

        public Log4NetConfiguration(string xml)
        {
            this.document = XDocument.Parse(xml);
        }

        /// <summary>
        /// Configures log4net, where <see cref="Log"/> writes, with the configuration as it now is.
        /// </summary>
        public void Activate()
        {
            var xml = new XmlDocument();
            using (XmlReader reader = this.document.CreateReader())
            {
                xml.Load(reader);
            }

            XmlElement root = xml.DocumentElement.Name == "log4net"
                ? xml.DocumentElement
                : (XmlElement)xml.DocumentElement.SelectSingleNode("log4net");
            XmlConfigurator.Configure(LogManager.GetRepository(typeof(Log).Assembly), root);
        }

        /// <summary>
        /// Sets the lowest level that the appender writes, a log4net level name.
        /// </summary>
        public void OverrideThresholdForAppender(string appenderName, string level) =>
            this.SetAppenderValue(appenderName, "threshold", level);

        /// <summary>
        /// Sets the size at which the rolling file appender starts a new file, such as 10MB.
        /// </summary>
        public void OverrideMaximumFileSizeForAppender(string appenderName, string maximumFileSize) =>
            this.SetAppenderValue(appenderName, "maximumFileSize", maximumFileSize);

        /// <summary>
        /// Sets how many old files the rolling file appender keeps.
        /// </summary>
        public void OverrideMaximumHistoryFileAmountForAppender(string appenderName, string maximumFileCount) =>
            this.SetAppenderValue(appenderName, "maxSizeRollBackups", maximumFileCount);

        private void SetAppenderValue(string appenderName, string elementName, string value)
        {
            XElement appender = this.document.Descendants("appender")
                .Single(element => (string)element.Attribute("name") == appenderName);
            XElement setting = appender.Element(elementName);
            if (setting == null)
            {
                setting = new XElement(elementName);
                appender.AddFirst(setting);
            }

            setting.SetAttributeValue("value", value);
        }
    }
}
