using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using Telvonex.Core.Threading;
using CameraCompanion.Wrappers.Connect.Users;

namespace CameraCompanion.NorraRia.Users.Private
{
    /// <inheritdoc />
    [SingleInstance]
    internal class CurrentUserService : ICurrentUserService
    {
        private readonly IUsersClientWrapper usersClientWrapper;
        /// <summary>
        /// Serializes the fetch and the clear, so a clear cannot interleave with a fetch in
        /// progress.
        /// </summary>
        private readonly AsyncLock asyncLock = new AsyncLock();

        /// <summary>
        /// Initializes a new instance of the <see cref="CurrentUserService"/> class.
        /// </summary>
        /// <param name="usersClientWrapper">Wrapper to provide user information from NorraRia.</param>
        public CurrentUserService(IUsersClientWrapper usersClientWrapper)
        {
            this.usersClientWrapper = usersClientWrapper;
        }

        /// <inheritdoc />
        public NorraRiaUser CurrentUser { get; private set; }

        /// <inheritdoc />
        public async Task ClearUserAsync()
        {
            using (await asyncLock.LockAsync(CancellationToken.None))
            {
                CurrentUser = null;
            }
        }

        /// <inheritdoc />
        public async Task<bool> UpdateCurrentUserAsync(CancellationToken ct)
        {
            NorraRiaUser user;
            using (await asyncLock.LockAsync(ct))
            {
                // The fetch and the assignment both run under the lock, so a clear cannot come
                // between them.
                user = await usersClientWrapper.GetCurrentUserAsync(ct);

                // A null fetch result leaves the previous CurrentUser unchanged and reports failure.
                if (user == null)
                {
                    return false;
                }

                // The == operator compares Id and Email only, so a user whose name changed keeps the
                // old instance.
                if (CurrentUser != user)
                {
                    CurrentUser = user;
                }

                return true;
            }
        }
    }
}
