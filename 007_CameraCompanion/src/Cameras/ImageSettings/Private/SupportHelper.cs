/*
 * Uses reflection to report whether any public property of an object has an ISupportable type and
 * a supported value.
 */
using System.Linq;

namespace CameraCompanion.Cameras.ImageSettings.Private
{
  internal static class SupportHelper
  {
    public static bool IsSupported(object obj)
    {
      var properties = obj.GetType().GetProperties();
      var supportableProperties = properties.Where(property => typeof(ISupportable).IsAssignableFrom(property.PropertyType));
      // Each matching property must hold a non-null value, because IsSupported is read on every
      // value until one returns true.
      var values = supportableProperties.Select(property => property.GetValue(obj));
      var supportables = values.Cast<ISupportable>();
      return supportables.Any(supportable => supportable.IsSupported);
    }
  }
}
