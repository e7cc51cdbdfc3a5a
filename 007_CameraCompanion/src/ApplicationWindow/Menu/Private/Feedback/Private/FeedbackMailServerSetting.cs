using System;
using System.Xml.Serialization;
using Common.Settings;

namespace CameraCompanion.ApplicationWindow.Menu.Private.Feedback.Private
{
    /// <summary>
    /// The mail server that feedback is sent through, with the sender's credentials; MailingService's
    /// own servers where no host is given.
    /// </summary>
    [Serializable]
    public class FeedbackMailServer
    {
        [XmlElement]
        public string Host { get; set; }

        [XmlElement]
        public int Port { get; set; } = 25;

        [XmlElement]
        public string UserName { get; set; }

        [XmlElement]
        public string Password { get; set; }

        [XmlElement]
        public bool EnableSsl { get; set; }
    }

    /// <summary>
    /// Read-only application setting; it defaults to a FeedbackMailServer without a host.
    /// </summary>
    internal class FeedbackMailServerSetting : ApplicationReadOnlySetting<FeedbackMailServer>, IFeedbackMailServerSetting
    {
        public FeedbackMailServerSetting() : base(new FeedbackMailServer())
        {
        }
    }
}
