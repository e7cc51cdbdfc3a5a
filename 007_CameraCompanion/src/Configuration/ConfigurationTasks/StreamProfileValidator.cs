/*
 * Checks stream profile names against the two default names, high and low, that the
 * default-profile service returns for a serial number and video source index. IsValidName accepts
 * a name equal to either default. IsDefaultStreamProfilesMissing reports whether either default is
 * absent from a list of profiles. IsUsingValidStreamProfile gets the profile name from an action
 * rule through the parser and applies IsValidName to it.
 */
namespace CameraCompanion.Configuration.ConfigurationTasks
{
    using System.Collections.Generic;
    using System.Linq;
    using Telvonex.Vapix.ActionRules;
    using global::Common;
    using CameraCompanion.Media.StreamProfiles;
    using CameraCompanion.Recordings.ActionRules;

    /// <summary>
    /// Provides validation methods for Stream Profiles.
    /// </summary>
    public class StreamProfileValidator : IStreamProfileValidator
    {
        private readonly IDefaultStreamProfileService defaultStreamProfileService;
        private readonly IActionRuleParser recordActionRuleParser;

        /// <summary>
        /// Initializes a new instance of the <see cref="StreamProfileValidator"/> class.
        /// </summary>
        /// <param name="defaultStreamProfileService">The default stream profile service.</param>
        /// <param name="recordActionRuleParser">The record action rule parser.</param>
        public StreamProfileValidator(IDefaultStreamProfileService defaultStreamProfileService, IActionRuleParser recordActionRuleParser)
        {
            this.defaultStreamProfileService = defaultStreamProfileService;
            this.recordActionRuleParser = recordActionRuleParser;
        }

        /// <inheritdoc/>
        public bool IsValidName(SerialNumber serialNumber, uint videoSourceIndex, string profileName)
        {
            // String == is an ordinal, case-sensitive comparison; if the defaults are "H" and "L",
            // then "h" and "M" both return false.
            return profileName == defaultStreamProfileService.GetDefaultHighProfileName(serialNumber, videoSourceIndex) ||
                   profileName == defaultStreamProfileService.GetDefaultLowProfileName(serialNumber, videoSourceIndex);
        }

        /// <inheritdoc/>
        public bool IsDefaultStreamProfilesMissing(
            SerialNumber serialNumber,
            uint videoSourceIndex,
            System.Collections.Generic.IEnumerable<StreamProfile> streamProfiles)
        {
            var expectedHighProfileName = defaultStreamProfileService.GetDefaultHighProfileName(serialNumber, videoSourceIndex);
            var expectedLowProfileName = defaultStreamProfileService.GetDefaultLowProfileName(serialNumber, videoSourceIndex);
            // Returns false only when both expected names are found by ordinal match, so a list
            // holding just the high default still counts as missing.
            if (streamProfiles.Contains(profile => profile.Name.Equals(expectedHighProfileName, System.StringComparison.Ordinal)) &&
                streamProfiles.Contains(profile => profile.Name.Equals(expectedLowProfileName, System.StringComparison.Ordinal)))
            {
                return false;
            }

            return true;
        }

        /// <inheritdoc/>
        public bool IsUsingValidStreamProfile(SerialNumber serialNumber, uint videoSourceIndex, ActionRule actionRule)
        {
            // A null rule is treated as valid, so callers without a rule always get true.
            if (actionRule == null)
            {
                return true;
            }

            // The parsed name goes straight to IsValidName, so it must exactly equal one of the
            // two defaults.
            var streamProfileName = recordActionRuleParser.ParseActionRuleStreamProfileName(actionRule);
            return IsValidName(serialNumber, videoSourceIndex, streamProfileName);
        }
    }
}
