// Stand-in for the maker's Vapix API (Telvonex.Vapix.ActionRules): builds the message filter of an event condition, as text.
namespace Telvonex.Vapix.ActionRules
{
    public enum MessageFilterOperator
    {
        And,
        Or
    }

    public static class MessageFilter
    {
        /// <summary>Matches an event whose item <paramref name="name"/> has <paramref name="value"/>.</summary>
        public static string Create(string name, string value) =>
            $"boolean(//SimpleItem[@Name=\"{name}\" and @Value=\"{value}\"])";

        public static string Combine(string left, MessageFilterOperator filterOperator, string right) =>
            $"{left} {filterOperator.ToString().ToLowerInvariant()} {right}";
    }
}
