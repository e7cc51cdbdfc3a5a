/*
 * Applies the current language to the given UI thread and returns a bool result.
 */
using System.Threading;

namespace Common.Localization
{
    public interface ILocalizationInitializer
    {
        bool SetCurrentLanguage(Thread uiThread);
    }
}
