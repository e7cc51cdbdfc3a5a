/*
 * Lists the protocol schemes, each with its lowercase scheme text attached as Description.
 */
using System.ComponentModel;

namespace CameraCompanion.Common.Constants
{
    /// <summary>
    /// Protocol schemes.
    /// </summary>
    public enum ProtocolScheme
    {
        [Description("http")]
        Http,

        [Description("https")]
        Https
    }
}
