// Stand-in for the maker's Telvonex.Core library (not part of this commit): marks a class whose
// texts are translated. Nothing in the parts reads it.
namespace Telvonex.Core.Localization.Translation
{
    using System;

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class TranslatedAttribute : Attribute
    {
    }
}
