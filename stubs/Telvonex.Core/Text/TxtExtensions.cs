// Stand-in for the maker's Telvonex.Core library (not part of this commit): Txt.I in extension form.
namespace Telvonex.Core.Text
{
    public static class TxtExtensions
    {
        /// <summary>
        /// The text as it is: an interpolated string that receives a call is already a string,
        /// formatted when it was made.
        /// </summary>
        public static string I(this string text) => text;
    }
}
