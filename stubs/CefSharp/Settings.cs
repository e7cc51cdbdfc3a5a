// Stand-in for CefSharp's settings types; the host keeps no options.
namespace CefSharp
{
    public abstract class CefSettingsBase
    {
    }
}

namespace CefSharp.Wpf
{
    public class CefSettings : CefSettingsBase
    {
    }
}
