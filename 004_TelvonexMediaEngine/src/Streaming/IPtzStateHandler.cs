namespace Telvonex.MediaEngine.Streaming
{
    /// <summary>
    /// Reads and restores the PTZ state of a stream's view.
    /// </summary>
    public interface IPtzStateHandler
    {
        PtzState PtzState { get; set; }
    }
}
