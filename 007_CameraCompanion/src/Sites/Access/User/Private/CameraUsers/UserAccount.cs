/*
 * Holds one camera user account as fixed values: whether it exists, whether it has a password and
 * whether it can use PTZ, all set at construction.
 */
namespace CameraCompanion.Sites.Access.User.Private.CameraUsers
{
    internal class UserAccount
    {
        private readonly AccountExist accountExist;
        private readonly bool hasPassword;
        private readonly bool canUsePtz;

        public UserAccount(AccountExist accountExist, bool hasPassword, bool canUsePtz)
        {
            this.accountExist = accountExist;
            this.hasPassword = hasPassword;
            this.canUsePtz = canUsePtz;
        }

        public bool CanUsePtz => canUsePtz;
        public bool HasPassword => hasPassword;
        public AccountExist AccountExist => accountExist;
    }
}
