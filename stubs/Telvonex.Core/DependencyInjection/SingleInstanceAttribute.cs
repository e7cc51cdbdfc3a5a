// Stand-in for the maker's Telvonex.Core library (not part of this commit): marks a class, or an
// interface, whose implementation the container makes once and shares.
namespace Telvonex.Core.DependencyInjection
{
    using System;

    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Interface, Inherited = false)]
    public sealed class SingleInstanceAttribute : Attribute
    {
    }
}
