// Stand-in for the maker's Telvonex.Core library (not part of this commit): marks a parameter that
// must not be null. Nothing in the parts reads it.
namespace Telvonex.Core.Contracts
{
    using System;

    [AttributeUsage(AttributeTargets.Parameter)]
    public sealed class NotNullableAttribute : Attribute
    {
    }
}
