/*
 * Turns entries of a camera parameter tree into typed image-setting objects: integer, string,
 * URL-decoded string, bool and enum. Each parse method checks its arguments and then looks up the
 * parameter whose full name equals the path exactly. If that parameter is missing or has a
 * different parameter type, the method returns a setting marked unsupported, with null value
 * fields, instead of throwing. A supported result copies the value, together with its range, its
 * true/false values or its option list.
 */
using System;
using System.Linq;
using Telvonex.Core.Contracts;
using Telvonex.Vapix.Param.ParameterDefinitions;
using CameraCompanion.Cameras.ImageSettings.Private.SettingTypes;
using Common.Extensions;
using Parameter = Telvonex.Core.Contracts.Parameter;

namespace CameraCompanion.Cameras.ImageSettings.Private
{
  internal class ImageSettingsParser : IImageSettingsParser
  {
    /// <summary>
    /// These constants name the first constructor argument of every setting built below.
    /// </summary>
    private const bool Supported = true;
    private const bool NotSupported = false;

    public IntegerImageSetting ParseIntegerImageSetting(ParameterTree parameterTree, string parameterPath)
    {
      Parameter.RequiresNotNull(parameterTree, nameof(parameterTree));
      Parameter.RequiresNotNullOrWhiteSpace(parameterPath, nameof(parameterPath));

      // A missing parameter and a parameter of another type both fail this pattern match. For
      // example, a path that names a string parameter yields an unsupported IntegerImageSetting.
      if (!(GetParameter(parameterTree, parameterPath) is IntegerParameter parameter))
      {
        // An unsupported integer setting carries no value, minimum or maximum.
        return new IntegerImageSetting(NotSupported, parameterPath, null, null, null);
      }

      return new IntegerImageSetting(Supported, parameterPath, parameter.Value, parameter.MinValue, parameter.MaxValue);
    }

    public StringImageSetting ParseStringImageSetting(ParameterTree parameterTree, string parameterPath)
    {
      Parameter.RequiresNotNull(parameterTree, nameof(parameterTree));
      Parameter.RequiresNotNullOrWhiteSpace(parameterPath, nameof(parameterPath));

      if (!(GetParameter(parameterTree, parameterPath) is StringParameter parameter))
      {
        return new StringImageSetting(NotSupported, parameterPath, null);
      }

      return new StringImageSetting(Supported, parameterPath, parameter.Value);
    }

    /// <summary>
    /// Works like the plain string overload, but substitutes defaultValue when the predicate
    /// matches the camera's value. For example, with s =&gt; s.Length == 0 and an empty value on
    /// the camera, the setting holds defaultValue. The predicate is invoked directly, so a non-null
    /// one is required.
    /// </summary>
    public StringImageSetting ParseStringImageSetting(ParameterTree parameterTree, string parameterPath, Predicate<string> defaultValuePredicate, string defaultValue)
    {
      Parameter.RequiresNotNull(parameterTree, nameof(parameterTree));
      Parameter.RequiresNotNullOrWhiteSpace(parameterPath, nameof(parameterPath));

      if (!(GetParameter(parameterTree, parameterPath) is StringParameter parameter))
      {
        return new StringImageSetting(NotSupported, parameterPath, null);
      }

      // The predicate sees the raw value from the tree; defaultValue replaces it without any
      // further check.
      if (defaultValuePredicate(parameter.Value))
      {
        return new StringImageSetting(Supported, parameterPath, defaultValue);
      }

      return new StringImageSetting(Supported, parameterPath, parameter.Value);
    }

    public StringImageSetting ParseUrlStringImageSetting(ParameterTree parameterTree, string parameterPath)
    {
      Parameter.RequiresNotNull(parameterTree, nameof(parameterTree));
      Parameter.RequiresNotNullOrWhiteSpace(parameterPath, nameof(parameterPath));

      if (!(GetParameter(parameterTree, parameterPath) is StringParameter parameter))
      {
        return new StringImageSetting(NotSupported, parameterPath, null);
      }

      // The stored value is URL-decoded, so "a%20b" becomes "a b"; HttpUtility.UrlDecode also
      // turns '+' into a space.
      return new StringImageSetting(Supported, parameterPath, System.Web.HttpUtility.UrlDecode(parameter.Value));
    }

    public BoolImageSetting ParseBoolImageSetting(ParameterTree parameterTree, string parameterPath)
    {
      Parameter.RequiresNotNull(parameterTree, nameof(parameterTree));
      Parameter.RequiresNotNullOrWhiteSpace(parameterPath, nameof(parameterPath));

      if (!(GetParameter(parameterTree, parameterPath) is BoolParameter parameter))
      {
        return new BoolImageSetting(NotSupported, parameterPath, null, null, null);
      }

      // The parameter's TrueValue and FalseValue are kept alongside the value.
      return new BoolImageSetting(Supported, parameterPath, parameter.Value, parameter.TrueValue, parameter.FalseValue);
    }

    public EnumImageSetting ParseEnumImageSetting(ParameterTree parameterTree, string parameterPath)
    {
      Parameter.RequiresNotNull(parameterTree, nameof(parameterTree));
      Parameter.RequiresNotNullOrWhiteSpace(parameterPath, nameof(parameterPath));

      if (!(GetParameter(parameterTree, parameterPath) is EnumParameter parameter))
      {
        return new EnumImageSetting(NotSupported, parameterPath, null, null);
      }

      // Each ValueList key/value pair becomes one EnumImageSettingValue, and the options are
      // exposed as a read-only list.
      return new EnumImageSetting(Supported, parameterPath, parameter.Value, parameter.ValueList.Select(kvp => new EnumImageSettingValue(kvp.Key, kvp.Value)).ToReadOnlyList());
    }

    /// <summary>
    /// Parameters(parameterPath) can yield more than one parameter, so only the one whose FullName
    /// matches the path exactly is kept; the result is null when none matches.
    /// </summary>
    private static Telvonex.Vapix.Param.ParameterDefinitions.Parameter GetParameter(ParameterTree parameterTree, string parameterPath)
    {
      return parameterTree.Parameters(parameterPath)
                          .FirstOrDefault(param => param.FullName == parameterPath);
    }
  }
}
