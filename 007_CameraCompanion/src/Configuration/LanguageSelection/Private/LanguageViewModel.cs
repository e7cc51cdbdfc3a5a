/*
 * Wraps one installed language for the menu, with a selection flag and a header text.
 */
using Telvonex.UI.Mvvm;
using Common.Localization;

namespace CameraCompanion.Configuration.LanguageSelection.Private
{
    internal sealed class LanguageViewModel : ViewModelBase
    {
        public LanguageViewModel(Language language)
        {
            Language = language;
            // WPF treats the leading underscore as an access key marker: "English" becomes
            // "_English", underlining E.
            AccessKeyName = "_" + language.DisplayName;
        }

        public Language Language { get; }

        public bool IsSelected
        {
            get => Get<bool>();
            set => Set(value);
        }

        public string AccessKeyName
        {
            get => Get<string>();
            private set => Set(value);
        }
    }
}
