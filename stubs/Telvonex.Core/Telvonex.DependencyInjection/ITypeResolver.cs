// Stand-in for the maker's Telvonex.Core library (not part of this commit): what
// IResolver.WithParameters returns; no caller uses a member of it.
namespace Telvonex.DependencyInjection
{
    public interface ITypeResolver
    {
    }
}
