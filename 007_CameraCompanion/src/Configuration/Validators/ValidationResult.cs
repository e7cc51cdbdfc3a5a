/*
 * Outcome of one validator run: a priority for ordering plus an error, where a null error means
 * the result passes.
 */
using CameraCompanion.Cameras.ErrorStatus;
using CameraCompanion.Configuration.Validators.Private;

namespace CameraCompanion.Configuration.Validators
{
    internal class ValidationResult
    {
        /// <summary>
        /// Creates a passing result.
        /// </summary>
        internal ValidationResult(Priority priority) : this(priority, null)
        {
        }

        internal ValidationResult(Priority priority, ICameraError error)
        {
            Priority = priority;
            Error = error;
        }

        public Priority Priority { get; }
        public bool IsOk => Error == null;
        public ICameraError Error { get; }
    }
}
