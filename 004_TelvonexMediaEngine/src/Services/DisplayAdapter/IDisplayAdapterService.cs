namespace Telvonex.MediaEngine.Services.DisplayAdapter
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Tells which display adapters the decoders can run on.
    /// </summary>
    public interface IDisplayAdapterService : IDisposable
    {
        /// <summary>
        /// Gets a value indicating whether rendering falls back to the software Basic Render Driver.
        /// </summary>
        bool IsUsingBasicRenderDriver { get; }

        IEnumerable<DisplayAdapterInformation> GetDisplayAdapterInformation();
    }
}
