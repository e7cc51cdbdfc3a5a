// Stand-in for the maker's Telvonex.Core library (not part of this commit): a message logged by
// calling Info on the string itself, as the parts write `"...".Info()`.
namespace Telvonex.Core.Logging
{
    public static class LogExtensions
    {
        public static void Info(this string message)
        {
            Log.Info((object)message);
        }
    }
}
