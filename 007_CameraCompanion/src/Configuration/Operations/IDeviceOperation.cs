namespace CameraCompanion.Configuration.Operations
{
    /// <summary>
    /// Wraps a delegate as a device operation so callers can pass lambdas or method groups where an
    /// IDeviceOperation is expected.
    /// </summary>
    using System;
    using System.Threading;
    using System.Threading.Tasks;
    using Devices;

    public interface IDeviceOperation
    {
        string Description { get; }

        Task RunAsync(Device subject, CancellationToken ct);
    }
}
