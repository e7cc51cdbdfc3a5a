using System.Collections.Generic;
using Telvonex.Vapix.Param.ParameterDefinitions;

namespace CameraCompanion.Configuration.Caching
{
    /// <summary>
    /// Names the parameter paths a camera cache reads for one video source and builds its value
    /// from the parameter tree.
    /// </summary>
    public interface ICameraParameterTreeParser<out T>
    {
        IReadOnlyList<string> GetParameterPaths(uint videoSourceIndex);

        T ParseValue(ParameterTree parameterTree, uint videoSourceIndex);
    }
}
