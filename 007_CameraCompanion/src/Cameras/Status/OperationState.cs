/*
 * Mutable progress entry for one configuration step: a description plus a status that starts as
 * NotStarted unless given.
 */
using CameraCompanion.Configuration;

namespace CameraCompanion.Cameras.Status
{
    public class OperationState
    {
        public OperationState(string description, OperationStatus operationStatus = OperationStatus.NotStarted)
        {
            this.Description = description;
            this.Status = operationStatus;
        }

        public OperationStatus Status { get; private set; }

        public string Description { get; }

        /// <summary>
        /// Mutates in place; notifications holding this instance see the change.
        /// </summary>
        public void UpdateStatus(OperationStatus status)
        {
            this.Status = status;
        }
    }
}
