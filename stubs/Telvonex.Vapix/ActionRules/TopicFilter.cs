// Stand-in for the maker's Vapix API (Telvonex.Vapix.ActionRules): builds the topic filter of an event condition, as text.
namespace Telvonex.Vapix.ActionRules
{
    public static class TopicFilter
    {
        /// <summary>A topic level in the ONVIF namespace.</summary>
        public static string CreateOnvif(string topic) => "tns1:" + topic;

        /// <summary>A topic level in the device maker's namespace.</summary>
        public static string CreateTelvonex(string topic) => "tnstelvonex:" + topic;

        public static string Create(string topic) => topic;

        /// <summary>Joins topic levels, outermost first.</summary>
        public static string Combine(params string[] topics) => string.Join("/", topics);
    }
}
