/*
 * Validates a PTZ preset name as the user types and creates the preset through a supplied
 * callback. Each assignment to PresetName recomputes the name, length and uniqueness flags before
 * it stores the value. The create command can run only while all three flags pass.
 */
using System;
using System.Globalization;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using Telvonex.UI.Mvvm;
using CameraCompanion.Properties;

namespace CameraCompanion.Cameras.ImageSettings.Private.Groups.Ptz
{
    partial class PtzPresetNameTextControlViewModel : ViewModelBase, IPtzPresetNameTextControlViewModel
    {
        /// <summary>
        /// The length limit counts UTF-8 bytes, not characters.
        /// </summary>
        private const int TextMaxByteCount = 63;
        private readonly char[] illegalCharacters = {'<', '>', '~', ':', '"'};
        private readonly Func<string, bool> findPresetNameFunc;

        public PtzPresetNameTextControlViewModel(Func<string, CancellationToken, Task> createNameFunc, 
            Func<string, bool> findPresetNameFunc)
        {
            // The name is captured and the property cleared before the callback runs. Clearing
            // reruns the checks on the empty string, where the length check fails, so
            // AllValidationsPassed becomes false and the command's can-execute condition stops
            // passing.
            CreatePresetCommand = new AsyncCommand(() =>
                {
                    var name = PresetName;
                    PresetName = string.Empty;
                    return createNameFunc(name, CancellationToken.None);
                }, () => AllValidationsPassed);

            this.findPresetNameFunc = findPresetNameFunc;
        }

        public ICommand CreatePresetCommand
        {
            get => Get<ICommand>();
            private set => Set(value);
        }
        
        public static int MaxAllowedCharacterCount => 59;

        public string PresetName
        {
            get => Get<string>();
            set
            {
                // The flags are set before Set, so they already hold the new results when the name
                // change is announced.
                IsValidName = ValidateName(value);
                IsValidLength = ValidateLength(value);
                PresetNameIsUnique = ValidateNameUniqueness(value);
                AllValidationsPassed = IsValidName && IsValidLength && PresetNameIsUnique;
                HasContent = !string.IsNullOrEmpty(value);
                Set(value);
            }
        }

        /// <summary>
        /// The illegal characters are joined with spaces for the format placeholder, giving &lt;
        /// &gt; ~ : ".
        /// </summary>
        public string InvalidCharsHelpText => string.Format(CultureInfo.InvariantCulture,
            Resources.ImageSettings_Ptz_PresetNameContentValidationHelp, string.Join(" ", illegalCharacters));

        public bool IsValidName
        {
            get => Get<bool>();
            private set => Set(value);
        }

        public bool IsValidLength
        {
            get => Get<bool>();
            private set => Set(value);
        }

        public bool PresetNameIsUnique
        {
            get => Get<bool>();
            private set => Set(value);
        }

        public bool AllValidationsPassed
        {
            get => Get<bool>();
            private set => Set(value);
        }

        public bool HasContent
        {
            get => Get<bool>();
            private set => Set(value);
        }

        private static bool ValidateLength(string name)
        {
            if (string.IsNullOrEmpty(name)) return false;
            // For example, 63 ASCII letters pass, while 32 copies of é take 64 bytes and fail.
            var characterCount = Encoding.UTF8.GetByteCount(name);
            return characterCount <= TextMaxByteCount;
        }

        private bool ValidateNameUniqueness(string name)
        {
            // Runs on every assignment, including the empty string, and counts the name as unique
            // whenever the lookup returns false.
            return !findPresetNameFunc(name);
        }
    }
}
