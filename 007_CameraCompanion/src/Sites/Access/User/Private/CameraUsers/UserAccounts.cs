/*
 * Pairs an operator and a viewer UserAccount as read-only values. Neither is null-checked, so
 * either one can be null if null is passed in.
 */
namespace CameraCompanion.Sites.Access.User.Private.CameraUsers
{
    internal class UserAccounts
    {
        private readonly UserAccount operatorAccount;
        private readonly UserAccount viewerAccount;

        public UserAccounts(UserAccount operatorAccount, UserAccount viewerAccount)
        {
            this.operatorAccount = operatorAccount;
            this.viewerAccount = viewerAccount;
        }

        public UserAccount OperatorAccount => operatorAccount;
        public UserAccount ViewerAccount => viewerAccount;
    }
}
