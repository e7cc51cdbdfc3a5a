/*
 * Queries WMI for every Win32_VideoController instance and maps each to a VideoController from its
 * AdapterRam, PNPDeviceID, Name and Status properties. Exceptions that IsNotFatal accepts are
 * logged as a warning and yield an empty list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Management;
using static Telvonex.Core.Logging.Log;

namespace CameraCompanion.Media.Video.Configuration.Private.GraphicsCards.Private
{
    internal class VideoControllerSearcher : IVideoControllerSearcher
    {
        public IEnumerable<VideoController> ListControllers()
        {
            try
            {
                using (var searcher = new ManagementObjectSearcher("select * from Win32_VideoController"))
                {
                    // ToList enumerates inside the using block, so all results are read before the
                    // searcher is disposed.
                    return searcher.Get().Cast<ManagementBaseObject>().Select(videoController =>
                            new VideoController(videoController["AdapterRam"],
                                videoController["PNPDeviceID"],
                                videoController["Name"],
                                videoController["Status"])).ToList();
                }
            }
            catch (Exception ex) when (ex.IsNotFatal())
            {
                Warn($"Could not query WMI, Exception: {ex}");
                return Enumerable.Empty<VideoController>();
            }
        }
    }
}
