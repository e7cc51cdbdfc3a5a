/*
 * Turns a device parameter response into the list of images (view areas) that belong to one video
 * source. GetRequestParameters names the parameters to ask the device for; ParseValue reads the
 * source count and view count, walks every image index, keeps the images whose Source matches the
 * requested video source, and reads each one's enabled flag and name. Images with a blank name are
 * appended after the named ones under generated "View Area N" names that avoid the existing names.
 * A missing or unparsable source count, view count or out-of-range source index yields an empty
 * list.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Collections.Specialized;
using System.Linq;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using CameraCompanion.Configuration.Caching;
using Telvonex.Vapix;
using Parameters = Telvonex.Vapix.Parameters;

namespace CameraCompanion.LiveView.Private.LiveCameraView
{
    [SingleInstance]
    internal sealed class CameraImageParameterParser : ICameraParameterParser<IImmutableList<Image>>
    {
        /// <summary>
        /// The request does not depend on videoSourceIndex: all images are fetched through the
        /// I_All wildcard, and ParseValue does the filtering by source.
        /// </summary>
        public IReadOnlyList<string> GetRequestParameters(uint videoSourceIndex)
        {
            return new[]
            {
                Parameters.ImageSource.NbrOfSources,
                Parameters.Properties.Image.NbrOfViews,
                Parameters.Image.I_All.Enabled,
                Parameters.Image.I_All.Name,
                Parameters.Image.I_All.Source
            };
        }

        public IImmutableList<Image> ParseValue(NameValueCollection parameterResponse, uint videoSourceIndex)
        {
            if (!TryGetNumberOfImageSources(parameterResponse, out var numberOfImageSources))
                return ImmutableArray<Image>.Empty;

            // Source indices are zero-based, so with 2 sources only 0 and 1 pass; index 2 is
            // rejected here.
            if (videoSourceIndex >= numberOfImageSources)
            {
                Log.Warn($"Invalid video source index: {videoSourceIndex}, highest available is {numberOfImageSources - 1}");
                return ImmutableArray<Image>.Empty;
            }

            if (!TryGetNumberOfImages(parameterResponse, out var numberOfImages))
            {
                Log.Warn($"Could not get the number of views");
                return ImmutableArray<Image>.Empty;
            }

            var result = ImmutableArray.CreateBuilder<Image>();
            var namelessImages = new List<Image>();
            // Images whose Source parameter is missing, unparsable or names another video source
            // are skipped.
            for (uint imageIndex = 0; imageIndex < numberOfImages; imageIndex++)
            {
                var success = TryGetImageVideoSourceIndex(parameterResponse, imageIndex, out var imageVideoSourceIndex);
                if (!success || imageVideoSourceIndex != videoSourceIndex)
                    continue;

                if (!TryGetImageIsEnabled(parameterResponse, imageIndex, out var imageIsEnabled))
                    continue;

                var imageName = GetImageName(parameterResponse, imageIndex);
                // Blank or whitespace-only names are set aside so that generated names can be
                // checked against the full set of real names first.
                if (string.IsNullOrWhiteSpace(imageName))
                {
                    namelessImages.Add(new Image(string.Empty, (ImageIndex)imageIndex, videoSourceIndex, imageIsEnabled));
                    continue;
                }

                result.Add(new Image(imageName, (ImageIndex)imageIndex, videoSourceIndex, imageIsEnabled));
            }

            // Nameless images always come after all named ones; within each group, index order is
            // kept. Example: 0 "Door", 1 blank, 2 "View Area 1" gives Door(0), View Area 1(2),
            // then image 1 as "View Area 2", because "View Area 1" is taken.
            result.AddRange(CreateUniqueNamedImages(namelessImages, result));

            return result.ToImmutable();
        }

        /// <summary>
        /// result holds only the named images, and generated names are never added to it; they stay
        /// distinct from each other because counter only grows across calls.
        /// </summary>
        private static IImmutableList<Image> CreateUniqueNamedImages(List<Image> namelessImages, IReadOnlyCollection<Image> result)
        {
            if (namelessImages.IsEmpty())
            {
                return ImmutableArray<Image>.Empty;
            }

            var counter = 0;
            string CreateNewUniqueName()
            {
                string newName;
                do
                {
                    // Pre-increment makes the first candidate "View Area 1"; a taken candidate
                    // moves on to the next number.
                    newName = $"View Area {++counter}";
                } while (result.Any(x => string.Equals(x.Name, newName, StringComparison.OrdinalIgnoreCase)));

                return newName;
            }

            // Capacity equals the final count, which MoveToImmutable requires or it throws.
            var builder = ImmutableArray.CreateBuilder<Image>(namelessImages.Count);
            foreach (var item in namelessImages)
            {
                builder.Add(item.With(name: CreateNewUniqueName()));
            }

            return builder.MoveToImmutable();
        }

        private static bool TryGetNumberOfImageSources(NameValueCollection parameterResponse, out uint numberOfImageSources)
        {
            // GetValues returns null for an absent key, and TryParse then fails, so a missing
            // count is reported as failure.
            var numberOfImageSourcesValue = parameterResponse.GetValues(Parameters.ImageSource.NbrOfSources)?.SingleOrDefault();
            return uint.TryParse(numberOfImageSourcesValue, out numberOfImageSources);
        }

        private static bool TryGetNumberOfImages(NameValueCollection parameterResponse, out uint numberOfImages)
        {
            var numberOfImagesValue = parameterResponse.GetValues(Parameters.Properties.Image.NbrOfViews)?.SingleOrDefault();
            return uint.TryParse(numberOfImagesValue, out numberOfImages);
        }

        private static string GetImageName(NameValueCollection parameterResponse, uint imageIndex)
        {
            // Returns null when the name is absent; ParseValue treats that the same as a blank
            // name.
            return parameterResponse.GetValues(Parameters.Image.I((int)imageIndex).Name)?.SingleOrDefault();
        }

        private static bool TryGetImageIsEnabled(NameValueCollection parameterResponse, uint imageIndex, out bool isEnabled)
        {
            var isEnabledString = parameterResponse.GetValues(Parameters.Image.I((int)imageIndex).Enabled)?.SingleOrDefault();
            // A missing Enabled parameter counts as enabled; otherwise only the exact lowercase
            // "yes" means enabled, so "Yes" or "no" gives false.
            if (isEnabledString == null)
            {
                isEnabled = true;
                return true;
            }

            isEnabled = isEnabledString == "yes";
            return true;
        }

        private static bool TryGetImageVideoSourceIndex(NameValueCollection parameterResponse, uint imageIndex, out uint videoSourceIndex)
        {
            var videoSourceIndexValue = parameterResponse.GetValues(Parameters.Image.I((int)imageIndex).Source)?.SingleOrDefault();
            var success = uint.TryParse(videoSourceIndexValue, out videoSourceIndex);
            if (!success)
            {
                // The warning names the Source parameter of the specific image index that failed.
                Log.Warn($"Could not retrieve value for parameter {Parameters.Image.I((int)imageIndex).Source}");
            }

            return success;
        }
    }
}
