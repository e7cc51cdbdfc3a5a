/*
 * Turns a parameter tree and the cached focus and zoom group info into FocusAndZoomSettings for
 * one image source. The current zoom, focus and autofocus values come from the cached PTZ
 * position. The zoom and focus limits are read from the tree at the paths given by
 * IPtzFocusAndZoomParameterPaths. Any missing piece yields null values and a false first argument
 * on the affected setting, not an exception.
 */
namespace CameraCompanion.Cameras.ImageSettings.Private.Groups.FocusAndZoom
{
    using System.Linq;

    using Telvonex.Vapix.Param.ParameterDefinitions;
    using Telvonex.Vapix.Ptz;

    using CameraCompanion.Cameras.ImageSettings.Private.GroupInfo;

    using SettingTypes;

    internal class PtzFocusAndZoomSettingsParser : IImageSettingsGroupParser<FocusAndZoomSettings>
    {
        private readonly IPtzFocusAndZoomParameterPaths parameterPaths;

        public PtzFocusAndZoomSettingsParser(IPtzFocusAndZoomParameterPaths parameterPaths)
        {
            this.parameterPaths = parameterPaths;
        }

        public FocusAndZoomSettings Parse(ParameterTree parameterTree, ImageSourceIndex imageSourceIndex,
            IGroupInfoCache groupInfoCache)
        {
            // The group info must already be in the cache. Position itself may be null when the
            // camera did not answer the PTZ request.
            var position = groupInfoCache.GetInfo<GroupInfo.FocusAndZoomGroupInfo>().Position;

            return new FocusAndZoomSettings(GetZoomSetting(parameterTree, position, imageSourceIndex),
                GetFocusSetting(parameterTree, position, imageSourceIndex), GetAutofocusSetting(position));
        }

        private IntegerImageSetting GetZoomSetting(ParameterTree parameterTree,
            PtzPosition ptzPosition, ImageSourceIndex imageSourceIndex)
        {
            var minZoom = ParseMinZoomValue(parameterTree, imageSourceIndex);
            var maxZoom = ParseMaxZoomValue(parameterTree, imageSourceIndex);

            // The first argument is true only when the position and both limits exist. For
            // example, a tree without the max zoom parameter gives false, but the current zoom
            // value from the position is still passed.
            return new IntegerImageSetting(ptzPosition != null && minZoom != null && maxZoom != null, "zoom",
                ptzPosition?.Zoom, minZoom, maxZoom);
        }

        private IntegerImageSetting GetFocusSetting(ParameterTree parameterTree, PtzPosition ptzPosition,
            ImageSourceIndex imageSourceIndex)
        {
            var minFocus = ParseMinFocusValue(parameterTree, imageSourceIndex);
            var maxFocus = ParseMaxFocusValue(parameterTree, imageSourceIndex);

            return new IntegerImageSetting(ptzPosition != null && minFocus != null && maxFocus != null, "focus",
                ptzPosition?.Focus, minFocus, maxFocus);
        }

        private static BoolImageSetting GetAutofocusSetting(PtzPosition ptzPosition)
        {
            // Autofocus needs no limits, so only a null position makes the first argument false.
            // The strings "on" and "off" are passed in that order.
            var boolImageSetting = new BoolImageSetting(ptzPosition != null, "autofocus", ptzPosition?.Autofocus, "on",
                "off");
            return boolImageSetting;
        }
        
        private int? ParseMaxZoomValue(ParameterTree parameterTree, ImageSourceIndex imageSourceIndex)
        {
            var maxZoomPath = parameterPaths.GetMaxZoomParameterPath(imageSourceIndex);
            return GetParameter(parameterTree, maxZoomPath)?.Value;
        }

        private int? ParseMinZoomValue(ParameterTree parameterTree, ImageSourceIndex imageSourceIndex)
        {
            var minZoomPath = parameterPaths.GetMinZoomParameterPath(imageSourceIndex);
            return GetParameter(parameterTree, minZoomPath)?.Value;
        }

        private int? ParseMaxFocusValue(ParameterTree parameterTree, ImageSourceIndex imageSourceIndex)
        {
            var maxFocusPath = parameterPaths.GetMaxFocusParameterPath(imageSourceIndex);
            return GetParameter(parameterTree, maxFocusPath)?.Value;
        }

        private int? ParseMinFocusValue(ParameterTree parameterTree, ImageSourceIndex imageSourceIndex)
        {
            var minFocusPath = parameterPaths.GetMinFocusParameterPath(imageSourceIndex);
            return GetParameter(parameterTree, minFocusPath)?.Value;
        }

        /// <summary>
        /// The lookup can return several parameters, so only the one whose FullName equals the path
        /// is kept. No match, or a match that is not an IntegerParameter, gives null, and the
        /// callers turn that into a null limit through ?.Value.
        /// </summary>
        private static IntegerParameter GetParameter(ParameterTree parameterTree, string parameterPath)
        {
            return parameterTree.Parameters(parameterPath)
                .FirstOrDefault(param => param.FullName == parameterPath) as IntegerParameter;
        }
    }
}
