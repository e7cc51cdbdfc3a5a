/*
 * Pairs a stored option string with its display label, with equality and hashing based on the
 * stored string alone.
 */
using Telvonex.Core.Contracts;
using Common.Extensions;

namespace CameraCompanion.Cameras.ImageSettings.Private.SettingTypes
{
    internal class EnumImageSettingValue
    {
        public EnumImageSettingValue(string value, string niceValue)
        {
            Value = value;
            NiceValue = niceValue;
        }

        public string Value { get; }

        public string NiceValue { get; }

        public static bool operator ==(EnumImageSettingValue left, EnumImageSettingValue right) => Equals(left, right);
        public static bool operator !=(EnumImageSettingValue left, EnumImageSettingValue right) => !Equals(left, right);

        /// <summary>
        /// Labels are ignored, so auto labelled Auto equals auto labelled Automatic; a null stored
        /// value hashes to 0.
        /// </summary>
        public override bool Equals(object obj) => Value == (obj as EnumImageSettingValue)?.Value;
        public override int GetHashCode() => Value?.GetHashCode() ?? 0;
    }
}
