/*
 * Reads single typed settings out of a ParameterTree, each located by its parameter path, yielding
 * integer, string, bool or enum setting objects. One string overload also takes a string predicate
 * and a default value.
 */
using CameraCompanion.Cameras.ImageSettings.Private.SettingTypes;
using Telvonex.Vapix.Param.ParameterDefinitions;
using System;

namespace CameraCompanion.Cameras.ImageSettings.Private
{
    internal interface IImageSettingsParser
    {
        IntegerImageSetting ParseIntegerImageSetting(
            ParameterTree parameterTree,
            string parameterPath);

        StringImageSetting ParseStringImageSetting(
            ParameterTree parameterTree,
            string parameterPath);

        StringImageSetting ParseStringImageSetting(
            ParameterTree parameterTree,
            string parameterPath,
            Predicate<string> defaultValuePredicate,
            string defaultValue);

        /// <summary>
        /// Reads a string setting that holds a URL, kept apart from the plain string parse.
        /// </summary>
        StringImageSetting ParseUrlStringImageSetting(
            ParameterTree parameterTree,
            string parameterPath);

        BoolImageSetting ParseBoolImageSetting(
            ParameterTree parameterTree,
            string parameterPath);

        EnumImageSetting ParseEnumImageSetting(
            ParameterTree parameterTree,
            string parameterPath);
    }
}
