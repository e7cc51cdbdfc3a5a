/*
 * Immutable base for an image setting holding its current value, whether it is supported, and the
 * parameter path its string form is written under.
 */
using System.Collections.Specialized;

namespace CameraCompanion.Cameras.ImageSettings.Private.SettingTypes
{
    internal abstract class ImageSetting<T>
    {
        protected ImageSetting(
            bool isSupported,
            string parameterPath,
            T value)
        {
            Value = value;
            IsSupported = isSupported;
            ParameterPath = parameterPath;
        }

        public T Value { get; }

        public bool IsSupported { get; }

        public string ParameterPath { get; }

        /// <summary>
        /// Builds a one-entry collection keyed by ParameterPath from the given value's string form,
        /// not from the current Value.
        /// </summary>
        public virtual NameValueCollection GetSettingsCollection(T value) =>
            new NameValueCollection {{ ParameterPath, GetStringRepresentation(value) }};

        /// <summary>
        /// Default string form is ToString, which throws for a null reference-type value; a null
        /// int? gives an empty string.
        /// </summary>
        public virtual string GetStringRepresentation(T value) => value.ToString();
    }
}
