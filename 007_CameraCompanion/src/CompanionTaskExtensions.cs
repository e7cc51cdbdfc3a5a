using System.Threading.Tasks;

namespace CameraCompanion
{
    /// <summary>
    /// FailOnFaulted as the program's files reach it without importing System.Threading.Tasks; it
    /// hands the task to the library's FailOnFaulted, so a fault is reported the same way.
    /// </summary>
    internal static class CompanionTaskExtensions
    {
        public static void FailOnFaulted(this Task task)
        {
            FailOnFaultedTaskExtensions.FailOnFaulted(task);
        }
    }
}
