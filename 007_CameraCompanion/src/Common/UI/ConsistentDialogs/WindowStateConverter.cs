/*
 * Converts WindowState values to and from the strings stored in window settings, so saved state
 * survives serialization as plain text.
 */
using System.Windows;
using Telvonex.Core.Contracts;

namespace CameraCompanion.Common.UI.ConsistentDialogs
{
    public static class WindowStateConverter
    {
        public static WindowState ToWindowState(string state)
        {
            switch (state)
            {
                // Matching is exact and case-sensitive; a lowercase spelling or a null string
                // falls through to the default branch.
                case "Normal":
                    return WindowState.Normal;
                case "Maximized":
                    return WindowState.Maximized;
                case "Minimized":
                    return WindowState.Minimized;
                default:
                    // The result of Asserter.FailException is thrown, so callers loading a stored
                    // state get an exception rather than a fallback value.
                    throw Asserter.FailException("Failed to convert string to WindowState: " + state);
            }
        }

        public static string ToStringFromWindowState(WindowState state)
        {
            switch (state)
            {
                case WindowState.Normal:
                    return "Normal";
                case WindowState.Maximized:
                    return "Maximized";
                case WindowState.Minimized:
                    return "Minimized";
                default:
                    throw Asserter.FailException("Failed to convert WindowState to string: " + state.ToString());
            }
        }
    }
}
