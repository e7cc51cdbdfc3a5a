using System.Linq;

namespace CameraCompanion.Cameras.ImageSettings.Private.Groups.Ptz
{
    partial class PtzPresetNameTextControlViewModel
    {
        /// <summary>
        /// A name is valid when it holds none of the illegal characters; an empty name is left to
        /// the length check.
        /// </summary>
        private bool ValidateName(string name)
        {
            return name == null || !name.Any(character => illegalCharacters.Contains(character));
        }
    }
}
