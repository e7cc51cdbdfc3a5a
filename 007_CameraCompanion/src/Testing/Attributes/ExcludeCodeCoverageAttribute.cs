using System;

namespace CameraCompanion.Testing.Attributes
{
    /// <summary>
    /// Marks a class that code coverage leaves out.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    internal sealed class ExcludeCodeCoverageAttribute : Attribute
    {
    }
}
