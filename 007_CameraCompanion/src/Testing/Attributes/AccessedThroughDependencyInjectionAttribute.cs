using System;

namespace CameraCompanion.Testing.Attributes
{
    /// <summary>
    /// Marks a class that nothing creates directly: the container builds it.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    internal sealed class AccessedThroughDependencyInjectionAttribute : Attribute
    {
    }
}
