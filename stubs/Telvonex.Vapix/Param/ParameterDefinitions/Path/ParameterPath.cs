// Stand-in for the maker's Vapix parameter paths: a parameter's full name (Group.Name), with the root prefix dropped.
using System;

namespace Telvonex.Vapix.Param.ParameterDefinitions.Path
{
    public static class ParameterPath
    {
        public static string Full(string name)
        {
            return name.StartsWith("root.", StringComparison.OrdinalIgnoreCase) ? name.Substring(5) : name;
        }
    }
}
