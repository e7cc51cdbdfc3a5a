// Stand-in for the maker's Telvonex.Core library (not part of this commit): namespaces of the library
// that the parts' files import but take no type from; each holds only this marker so that the
// imports resolve.
namespace Telvonex.Core.Caching
{
    internal static class NamespaceMarker
    {
    }
}

namespace Telvonex.Core.Constants
{
    internal static class NamespaceMarker
    {
    }
}

namespace Telvonex.Core.Constants.System
{
    internal static class NamespaceMarker
    {
    }
}

namespace Telvonex.Core.Constants.Wrappers
{
    internal static class NamespaceMarker
    {
    }
}

namespace Telvonex.Core.Contracts.Private
{
    internal static class NamespaceMarker
    {
    }
}

namespace Telvonex.Core.CrossCutting
{
    internal static class NamespaceMarker
    {
    }
}

namespace Telvonex.Core.Diagnostics
{
    internal static class NamespaceMarker
    {
    }
}

namespace Telvonex.Core.ExceptionHandling
{
    internal static class NamespaceMarker
    {
    }
}

namespace Telvonex.Core.Extensions
{
    internal static class NamespaceMarker
    {
    }
}

namespace Telvonex.Core.Extensions.Collections
{
    internal static class NamespaceMarker
    {
    }
}

namespace Telvonex.Core.Loading
{
    internal static class NamespaceMarker
    {
    }
}

namespace Telvonex.Core.Logging.Extensions
{
    internal static class NamespaceMarker
    {
    }
}

namespace Telvonex.Core.Services
{
    internal static class NamespaceMarker
    {
    }
}

namespace Telvonex.Core.Types
{
    internal static class NamespaceMarker
    {
    }
}

namespace Telvonex.Core.Types.Primitives
{
    internal static class NamespaceMarker
    {
    }
}

namespace Telvonex.Core.Utils
{
    internal static class NamespaceMarker
    {
    }
}
