/*
 * Turns a device parameter response into a single yes/no for audio transmission support.
 * RequestParameters names the three parameters to fetch. ParseValue gives true only when all of
 * the following hold: the duplex mode is half or full, the decoder format list includes the mu-law
 * format, and at least one source A property reads yes.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using Telvonex.Core.Contracts;
using CameraCompanion.Configuration.Caching;
using Telvonex.Vapix.Parameters;

namespace CameraCompanion.LiveView.Private.TwoWayAudio;

internal class IsAudioTransmissionSupportedParser : IDeviceParameterParser<bool>
{
  private const string FullDuplexMode = "full";
  private const string HalfDuplexMode = "half";
  private const string TelvonexMuLawDecoderFormat = "telvonex-mulaw-128";
  private const string Yes = "yes";
  /// <summary>
  /// The decoder format parameter holds several formats joined by commas.
  /// </summary>
  private const char ValueSeparator = ',';

  private static readonly string[] RequestParametersInternal
    =
    [
      Telvonex.Vapix.Parameters.Audio.DuplexMode,
      Telvonex.Vapix.Parameters.Properties.Audio.Decoder.Format,
      Telvonex.Vapix.Parameters.Properties.Audio.Source.A_All.Output
    ];

  public IReadOnlyList<string> RequestParameters => RequestParametersInternal;

  public bool ParseValue(NameValueCollection parameterResponse)
  {
    Parameter.RequiresNotNull(parameterResponse);

    var duplexMode = parameterResponse[Telvonex.Vapix.Parameters.Audio.DuplexMode];
    var audioFormat = parameterResponse[Telvonex.Vapix.Parameters.Properties.Audio.Decoder.Format];
    var outputValues = ParseOutputResponse(parameterResponse);

    // Any missing parameter, or no source A keys at all, counts as unsupported.
    if (duplexMode == null || audioFormat == null || !outputValues.Any())
    {
      return false;
    }

    var isFullOrHalfDuplexMode = string.Equals(duplexMode, HalfDuplexMode, StringComparison.OrdinalIgnoreCase) ||
                                 string.Equals(duplexMode, FullDuplexMode, StringComparison.OrdinalIgnoreCase);

    // For example "g711,telvonex-mulaw-128" splits into two entries and the second matches,
    // ignoring case.
    var hasTelvonexMulawAudioFormat = audioFormat
      .Split(ValueSeparator)
      .Any(format => string.Equals(format, TelvonexMuLawDecoderFormat, StringComparison.OrdinalIgnoreCase));

    // Unlike the other checks, this comparison is ordinal and case-sensitive.
    var hasYesValue = outputValues.Any(v => v == Yes);

    return isFullOrHalfDuplexMode & hasTelvonexMulawAudioFormat & hasYesValue;
  }

  private static IEnumerable<string?> ParseOutputResponse(NameValueCollection parameterResponse)
  {
    // Takes the value of every key starting with the source A prefix, not only the Output key
    // requested, and yields them lazily as ParseValue enumerates.
    var sourceAParameters = parameterResponse.AllKeys
                                             .Where(k => k.StartsWith("Properties.Audio.Source.A", StringComparison.Ordinal));

    foreach (var sourceAParameter in sourceAParameters)
    {
      yield return parameterResponse[sourceAParameter];
    }
  }
}
