/*
 * Wraps a delegate that acts on a Device as an operation with an optional description, which
 * defaults to empty. RunAsync calls the delegate with the device and token and returns its task
 * unchanged, and ToString names the delegate's target type and method.
 */
namespace CameraCompanion.Configuration.Operations
{
    using System;
    using System.Threading;
    using System.Threading.Tasks;
    using Devices;

    public class DeviceOperation : IDeviceOperation
    {
        private readonly Func<Device, CancellationToken, Task> operationProvider;

        public DeviceOperation(Func<Device, CancellationToken, Task> operationProvider, string operationDescription = "")
        {
            this.operationProvider = operationProvider;
            Description = operationDescription;
        }

        public string Description { get; }

        public Task RunAsync(Device subject, CancellationToken ct) => operationProvider.Invoke(subject, ct);

        public override string ToString() => $"{operationProvider.Target.GetType().Name}.{operationProvider.Method.Name}";
    }
}
