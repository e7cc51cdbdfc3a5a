namespace CameraCompanion.Configuration.PeopleCounter.Private
{
    /// <summary>
    /// Implemented by OpenPeopleCounterAcapCommand.
    /// </summary>
    internal interface IOpenPeopleCounterAcapCommand
    {
    }
}
