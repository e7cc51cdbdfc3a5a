namespace CameraCompanion.Common.UI.ValidationRules
{
    public partial class TextValidator
    {
        /// <summary>
        /// The check both Validate overloads share: the text holds none of the illegal characters.
        /// A missing value is empty text, which holds none.
        /// </summary>
        private static bool ValidateText(object value, string illegalChars)
        {
            string text = value?.ToString() ?? string.Empty;

            return text.IndexOfAny((illegalChars ?? string.Empty).ToCharArray()) < 0;
        }
    }
}
