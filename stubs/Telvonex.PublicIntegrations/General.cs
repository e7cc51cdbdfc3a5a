// Stand-in for the maker's public integrations library (Telvonex.PublicIntegrations): the program's usings name its General namespace but call nothing in it.
namespace Telvonex.PublicIntegrations.General
{
    internal static class GeneralNamespace
    {
    }
}
