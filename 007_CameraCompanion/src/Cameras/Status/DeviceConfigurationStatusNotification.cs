/*
 * Snapshot of a whole device's configuration progress, keyed by serial number, with an optional
 * exception that ends it. Unlike the camera variant, any exception makes the device
 * non-configurable, and the final status is mapped from the exception.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using Telvonex.Core.Contracts;
using CameraCompanion.Configuration;
using CameraCompanion.Configuration.ConfigurationTasks;
using Common;

namespace CameraCompanion.Cameras.Status
{
    public class DeviceConfigurationStatusNotification
    {
        private readonly Exception exception;

        public DeviceConfigurationStatusNotification(
            SerialNumber serialNumber,
            IEnumerable<OperationState> operationTasks,
            Exception exception = null)
        {
            Parameter.RequiresNotNullOrWhiteSpace(serialNumber, nameof(serialNumber));
            Parameter.RequiresNotNull(operationTasks, nameof(operationTasks));

            this.exception = exception;
            this.SerialNumber = serialNumber;
            // Copies the sequence; the OperationState instances themselves remain shared with the
            // caller.
            this.ConfigurationOperations = operationTasks.ToList();
        }

        public SerialNumber SerialNumber { get; }

        /// <summary>
        /// Same rule as for cameras: an exception, an empty operation list or a list where every
        /// operation is Completed counts as complete.
        /// </summary>
        public bool IsComplete => this.HasError || this.ConfigurationOperations.All(operation => operation.Status == OperationStatus.Completed);

        public bool IsConfigurable => this.IsComplete && !this.HasError;

        public IList<OperationState> ConfigurationOperations { get; }

        public bool HasError => this.exception != null;

        public ConfigurationStatus Status => this.GetConfigurationStatus();

        public override string ToString()
        {
            var sb = new StringBuilder().AppendFormat(CultureInfo.InvariantCulture, "SerialNumber: {0}, ", this.SerialNumber)
                                        .AppendFormat(CultureInfo.InvariantCulture, "Status: {0}", this.Status);

            if (this.HasError)
            {
                // Only the type of the innermost exception is printed, not its message.
                sb.AppendFormat(CultureInfo.InvariantCulture, ", Error: {0}", this.exception!.GetBaseException().GetType());
            }

            return sb.ToString();
        }

        private ConfigurationStatus GetConfigurationStatus()
        {
            // Once complete, the status is taken from CameraExceptionConverter, which is also
            // called when exception is null.
            return this.IsComplete ? CameraExceptionConverter.GetConfigurationStatus(this.exception) : ConfigurationStatus.Loading;
        }
    }
}
