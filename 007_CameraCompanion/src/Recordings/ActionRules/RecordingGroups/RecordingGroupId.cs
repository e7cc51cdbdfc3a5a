/*
 * Identifies a recording group by camera serial number, video source index, stream quality and
 * recording mode, and converts it to and from text. The text form is Quality_Serial_Index_Mode;
 * for example, serial "ABC", source 1, High and Continuous give "High_ABC_1_C". Create validates
 * the inputs, TryParse reverses ToString, and the implicit string conversions let an id be passed
 * wherever a group id string is expected. Equality and hashing use all four parts, while
 * IsIdForCamera compares only the serial number and source index.
 */
using System;
using CameraCompanion.Cameras;
using CameraCompanion.Media.StreamProfiles;
using Telvonex.Core.Contracts;
using Common;

namespace CameraCompanion.Recordings.ActionRules.RecordingGroups
{
    public readonly struct RecordingGroupId : IEquatable<RecordingGroupId>
    {
        private const string PrefixHigh = "High";
        private const string PrefixLow = "Low";

        // EDGE recording mode does not piggyback on conditional stream profiles so release the associated hashes and
        // change the naming to Cont[inuous] rather than Edge. To maintain backwards compatibility with already
        // created recorded content the "C" is used rather than "Cont".
        private const string SuffixContinuous = "C";
        private const string SuffixMotion = "M";

        /// <summary>
        /// These are the positions of the four parts after splitting on the separator; TryParse
        /// never reads the serial number by position zero or three.
        /// </summary>
        private const int IndexQuality = 0;
        private const int IndexSerialNumber = 1;
        private const int IndexImageIndex = 2;
        private const int IndexRecordingMode = 3;
        /// <summary>
        /// Because the separator is an underscore, a serial number that itself contains one splits
        /// into more than four parts and fails TryParse.
        /// </summary>
        private const char Separator = '_';

        private RecordingGroupId(
            SerialNumber serialNumber,
            uint videoSourceIndex,
            StreamProfileQuality quality,
            RecordingMode recordingMode)
        {
            Quality = quality;
            RecordingMode = recordingMode;
            SerialNumber = serialNumber;
            VideoSourceIndex = videoSourceIndex;
        }

        public RecordingMode RecordingMode { get; }

        public StreamProfileQuality Quality { get; }

        public SerialNumber SerialNumber { get; }

        public uint VideoSourceIndex { get; }

        /// <summary>
        /// The conversion calls ToString, so converting a default instance throws
        /// InvalidOperationException rather than giving null.
        /// </summary>
        public static implicit operator string(RecordingGroupId recordingGroupId)
        {
            return recordingGroupId.ToString();
        }

        /// <summary>
        /// A null nullable id converts to a null string instead of throwing.
        /// </summary>
        public static implicit operator string(RecordingGroupId? recordingGroupId)
        {
            return recordingGroupId?.ToString();
        }

        public static bool operator ==(RecordingGroupId left, RecordingGroupId right)
        {
            return left.Equals(right);
        }

        public static bool operator !=(RecordingGroupId left, RecordingGroupId right)
        {
            return !left.Equals(right);
        }

        /// <summary>
        /// The serial number is cast to string for the whitespace check, so an empty serial is
        /// rejected here rather than later in ToString.
        /// </summary>
        public static RecordingGroupId Create(
            Camera camera,
            StreamProfileQuality quality,
            RecordingMode recordingMode)
        {
            Parameter.RequiresNotNull(camera);
            Parameter.RequiresNotNullOrWhiteSpace((string)camera.SerialNumber);
            // Rejecting Undefined quality and Unknown mode up front matters because ToString would
            // otherwise silently write them as "Low" and "C".
            Parameter.Requires(quality != StreamProfileQuality.Undefined);
            Parameter.Requires(recordingMode != RecordingMode.Unknown);

            return new RecordingGroupId(camera.SerialNumber, camera.VideoSourceIndex, quality, recordingMode);
        }

        /// <summary>
        /// This overload applies the same checks as the camera overload for callers that have the
        /// parts but no Camera.
        /// </summary>
        public static RecordingGroupId Create(
            SerialNumber serialNumber,
            uint videoSourceIndex,
            StreamProfileQuality quality,
            RecordingMode recordingMode)
        {
            Parameter.RequiresNotNullOrWhiteSpace((string)serialNumber);
            Parameter.Requires(quality != StreamProfileQuality.Undefined);
            Parameter.Requires(recordingMode != RecordingMode.Unknown);

            return new RecordingGroupId(serialNumber, videoSourceIndex, quality, recordingMode);
        }

        public static bool TryParse(string s, out RecordingGroupId result)
        {
            // result is set to default first, so any false return leaves a default instance whose
            // ToString throws.
            result = default;

            if (string.IsNullOrWhiteSpace(s))
            {
                return false;
            }

            // RemoveEmptyEntries collapses repeated separators, so "High__ABC_1_M" still splits
            // into four parts and parses like "High_ABC_1_M".
            string[] split = s.Split(new[] { Separator }, StringSplitOptions.RemoveEmptyEntries);
            if (split.Length != 4)
            {
                return false;
            }

            StreamProfileQuality quality;
            // Prefix matching is exact and case-sensitive: "high_ABC_1_M" is rejected.
            switch (split[IndexQuality])
            {
                case PrefixHigh:
                    quality = StreamProfileQuality.High;
                    break;
                case PrefixLow:
                    quality = StreamProfileQuality.Low;
                    break;
                default:
                    return false;
            }

            // The index must fit a uint, so "-1" or text is rejected; the serial number part is
            // not validated beyond being non-empty after the split.
            if (!uint.TryParse(split[IndexImageIndex], out uint videoSourceIndex))
            {
                return false;
            }

            RecordingMode recordingMode;
            switch (split[IndexRecordingMode])
            {
                // "C" maps to Continuous, matching the suffix ToString writes for any mode other
                // than Motion.
                case SuffixContinuous:
                    recordingMode = RecordingMode.Continuous;
                    break;
                case SuffixMotion:
                    recordingMode = RecordingMode.Motion;
                    break;
                default:
                    return false;
            }

            result = new RecordingGroupId((SerialNumber)split[IndexSerialNumber], videoSourceIndex, quality, recordingMode);
            return true;
        }

        /// <summary>
        /// Quality and recording mode are ignored, so the High and Low groups and the Continuous
        /// and Motion groups of one camera source all match.
        /// </summary>
        public bool IsIdForCamera(Camera camera)
        {
            Parameter.RequiresNotNull(camera);

            bool idForCamera = SerialNumber == camera.SerialNumber &&
                VideoSourceIndex == camera.VideoSourceIndex;
            return idForCamera;
        }

        public bool Equals(RecordingGroupId other)
        {
            bool equals = Quality == other.Quality &&
                SerialNumber == other.SerialNumber &&
                VideoSourceIndex == other.VideoSourceIndex &&
                RecordingMode == other.RecordingMode;
            return equals;
        }

        public override bool Equals(object obj)
        {
            return obj is RecordingGroupId && Equals((RecordingGroupId)obj);
        }

        /// <summary>
        /// With 397 as the multiplier, overflow wraps silently in the default unchecked context
        /// instead of throwing.
        /// </summary>
        public override int GetHashCode()
        {
            int hashCode = (int)Quality;
            hashCode = (hashCode * 397) ^ (int)(RecordingMode);
            hashCode = (hashCode * 397) ^ SerialNumber.GetHashCode();
            hashCode = (hashCode * 397) ^ (int)VideoSourceIndex;
            return hashCode;
        }

        public override string ToString()
        {
            // A default instance has no serial number, so it cannot be written out; this guard is
            // what makes converting an unassigned id fail loudly.
            if (string.IsNullOrWhiteSpace((string)SerialNumber))
            {
                throw new InvalidOperationException("RecordingGroupId has not been assigned.");
            }

            string stringQuality = Quality == StreamProfileQuality.High ? PrefixHigh : PrefixLow;
            // Any quality other than High is written as "Low", and any mode other than Motion as
            // "C", which is why Create rejects the Undefined and Unknown values.
            string stringRecordingMode = RecordingMode == RecordingMode.Motion ? SuffixMotion : SuffixContinuous;

            return $"{stringQuality}{Separator}{SerialNumber}{Separator}{VideoSourceIndex}{Separator}{stringRecordingMode}";
        }
    }
}
