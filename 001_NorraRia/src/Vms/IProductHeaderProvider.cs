namespace NorraRia.Vms
{
    /// <summary>
    /// The product name and version sent as the User-Agent of the video management service.
    /// </summary>
    public interface IProductHeaderProvider
    {
        string ProductName { get; }

        string ProductVersion { get; }
    }
}
