/*
 * Holds an optional status info for an operation event. TryGetStatusInfo hands it out and reports
 * whether one was set.
 */
namespace NorraRia.Event.Operation
{
    public class OperationEventData
    {
        private readonly StatusInfoDto statusInfo;

        public OperationEventData(StatusInfoDto statusInfo)
        {
            this.statusInfo = statusInfo;
        }

        public bool TryGetStatusInfo(out StatusInfoDto info)
        {
            info = statusInfo;
            return info != null;
        }
    }
}
