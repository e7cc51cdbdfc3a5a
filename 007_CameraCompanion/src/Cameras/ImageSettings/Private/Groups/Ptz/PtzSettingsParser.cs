/*
 * Builds PtzSettings from the camera parameter tree. The injected path provider gives the PTZ
 * response encoding path for the image source. The parameter whose full name equals that path is
 * read as a string.
 */
using System.Linq;
using Telvonex.Vapix.Param.ParameterDefinitions;
using CameraCompanion.Cameras.ImageSettings.Private.GroupInfo;

namespace CameraCompanion.Cameras.ImageSettings.Private.Groups.Ptz
{
    internal class PtzSettingsParser : IImageSettingsGroupParser<PtzSettings>
    {
        private readonly IPtzParameterPaths parameterPaths;
        
        public PtzSettingsParser(IPtzParameterPaths parameterPaths)
        {
            this.parameterPaths = parameterPaths;
        }
        
        public PtzSettings Parse(ParameterTree parameterTree, ImageSourceIndex imageSourceIndex,
                                 IGroupInfoCache groupInfoCache)
        {
            PtzSettings ptzSettings = new PtzSettings(GetPtzResponseEncoding(parameterTree, imageSourceIndex)?.Value);
            return ptzSettings;
        }
        
        private StringParameter GetPtzResponseEncoding(ParameterTree parameterTree, ImageSourceIndex imageSourceIndex)
        {
            string ptzResponseEncodingParam = parameterPaths.GetPtzResponseEncodingPath(imageSourceIndex);
            return GetParameter(parameterTree, ptzResponseEncodingParam);
        }
        
        private static StringParameter GetParameter(ParameterTree parameterTree, string parameterPath)
        {
            // Parameters(path) may yield several entries, so only an exact full-name match is
            // taken. If none matches or the match is not a StringParameter, the result is null and
            // PtzSettings gets a null encoding.
            return parameterTree.Parameters(parameterPath).FirstOrDefault(param =>
                   param.FullName == parameterPath) as StringParameter;
        }
    }
}
