/*
 * Awaits a job by id within a timeout and yields its JobCompletionStatus.
 */
using System;
using System.Threading.Tasks;

namespace CameraCompanion.NorraRia.Events
{
    internal interface IJobAwaiter
    {
        Task<JobCompletionStatus> WaitAsync(string id, TimeSpan timeout);
    }
}
