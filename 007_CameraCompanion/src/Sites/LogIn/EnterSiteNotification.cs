/*
 * Carries an EnterSiteState as mediator data; State can still be changed after construction.
 */
namespace CameraCompanion.Sites.LogIn
{
    using global::Common.Mediating;

    internal class EnterSiteNotification : IMediatorData
    {
        public EnterSiteNotification(EnterSiteState state)
        {
            State = state;
        }

        public EnterSiteState State { get; set; }
    }
}
