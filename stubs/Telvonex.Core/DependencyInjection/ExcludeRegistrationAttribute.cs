// Stand-in for the maker's Telvonex.Core library (not part of this commit): marks a class that the
// container's assembly scan leaves out.
namespace Telvonex.Core.DependencyInjection
{
    using System;

    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public sealed class ExcludeRegistrationAttribute : Attribute
    {
    }
}
