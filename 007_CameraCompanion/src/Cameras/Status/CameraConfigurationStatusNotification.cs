/*
 * Immutable snapshot of one camera's configuration progress: the operations run against it,
 * whether they belong to a whole-device configuration, and an optional camera error. Completion,
 * configurability and the reported status are all derived from these values on each read.
 */
using Telvonex.Core.Contracts;
using CameraCompanion.Cameras.ErrorStatus;
using CameraCompanion.Configuration;
using CameraCompanion.Configuration.ConfigurationTasks;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using CameraCompanion.Cameras.ErrorStatus.ConfigurableError;

namespace CameraCompanion.Cameras.Status
{
    public class CameraConfigurationStatusNotification
    {
        public CameraConfigurationStatusNotification(CameraId cameraId, IEnumerable<OperationState> operationTasks, bool isConfiguringDevice, ICameraError error = null)
        {
            Parameter.RequiresNotNull(operationTasks, nameof(operationTasks));

            this.CameraId = cameraId;
            // Copies the sequence into a new list, but the OperationState objects are shared, so
            // later UpdateStatus calls show through.
            this.ConfigurationOperations = operationTasks.ToList();
            this.IsConfiguringDevice = isConfiguringDevice;
            this.Error = error;
        }


        public CameraId CameraId { get; }

        /// <summary>
        /// An error ends loading at once; with no operations All returns true, so an empty list
        /// also counts as complete.
        /// </summary>
        public bool IsComplete => this.HasError || this.ConfigurationOperations.All(operation => operation.Status == OperationStatus.Completed);

        /// <summary>
        /// An error blocks configuration unless it implements IConfigurableCameraError.
        /// </summary>
        public bool IsConfigurable => this.IsComplete && (!this.HasError  || this.Error is IConfigurableCameraError);

        public bool IsConfiguringDevice { get; }

        public IList<OperationState> ConfigurationOperations { get; }

        public ICameraError Error { get; }

        public bool HasError => this.Error != null;

        public ConfigurationStatus Status => this.GetStatus();

        private ConfigurationStatus GetStatus()
        {
            // Incomplete gives Loading; otherwise the error's own status, or Ok when there is no
            // error.
            return this.IsComplete == false ? ConfigurationStatus.Loading : this.Error?.ConfigurationStatus ?? ConfigurationStatus.Ok;
            }

        public override string ToString()
        {
            var sb = new StringBuilder().AppendFormat(CultureInfo.InvariantCulture, "Status: {0}", this.Status);

            if (this.HasError)
            {
                sb.AppendFormat(CultureInfo.InvariantCulture, ", Error: {0}", this.Error);
            }

            sb.AppendFormat(CultureInfo.InvariantCulture, ", Camera: {0}", this.CameraId);

            return sb.ToString();
        }
    }
}
