/*
 * An empty interface whose implementations are known by this type alone.
 */
namespace CameraCompanion.EventList.Private
{
    internal interface IEventListButtonViewModel
    {
    }
}
