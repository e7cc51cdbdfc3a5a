// Stand-in for the maker's Vapix library: namespaces the program's usings name but call nothing in.
namespace Telvonex.Vapix.System
{
    internal static class SystemNamespace
    {
    }
}

namespace Telvonex.Vapix.Nvr.Status
{
    internal static class StatusNamespace
    {
    }
}

namespace Telvonex.Vapix.Media.Profile
{
    internal static class ProfileNamespace
    {
    }
}

namespace Telvonex.Vapix.IO
{
    internal static class IONamespace
    {
    }
}

namespace Telvonex.Vapix.FaultHandling
{
    internal static class FaultHandlingNamespace
    {
    }
}

namespace Telvonex.Vapix.Communication
{
    internal static class CommunicationNamespace
    {
    }
}

namespace Telvonex.Vapix.Param.Web
{
    internal static class WebNamespace
    {
    }
}

namespace Telvonex.Vapix.Param.InputParameters
{
    internal static class InputParametersNamespace
    {
    }
}
