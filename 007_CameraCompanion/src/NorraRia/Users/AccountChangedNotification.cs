using Common.Mediating;

namespace CameraCompanion.NorraRia.Users
{
    /// <summary>
    /// Notification to notify listeners of account changes.
    /// </summary>
    public class AccountChangedNotification : IMediatorData
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="AccountChangedNotification"/> class.
        /// </summary>
        /// <param name="norraRiaUser">Updated NorraRia user.</param>
        /// <param name="action">Performed action on updated account.</param>
        public AccountChangedNotification(NorraRiaUser norraRiaUser, AccountChangedAction action)
        {
            // Carries the user and the action together so listeners can react without fetching the
            // account again.
            NorraRiaUser = norraRiaUser;
            Action = action;
        }

        /// <summary>
        /// Gets the NorraRia user that has been changed.
        /// </summary>
        public NorraRiaUser NorraRiaUser { get; }

        /// <summary>
        /// Gets the action that has been performed on that account.
        /// </summary>
        public AccountChangedAction Action { get; }
    }
}
