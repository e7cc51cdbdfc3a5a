/*
 * Mediator data type that holds no state and has only a parameterless constructor.
 */
namespace CameraCompanion.LiveView.DoorStation.Private
{
    using global::Common.Mediating;

    internal class SoundServiceMediatorData : IMediatorData
    {
        public SoundServiceMediatorData()
        {
        }
    }
}
