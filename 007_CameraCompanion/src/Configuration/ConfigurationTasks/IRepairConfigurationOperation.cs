/*
 * A camera operation type that adds no members of its own.
 */
using CameraCompanion.Configuration.Operations;
namespace CameraCompanion.Configuration.ConfigurationTasks
{
    internal interface IRepairConfigurationOperation : ICameraOperation
    {
    }
}
