using CameraCompanion.SetupWizard.Discovery.Private.Bonjour.Private;
using System.Collections.Generic;

namespace CameraCompanion.SetupWizard.Discovery.Private.Bonjour
{
  /// <summary>
  /// Search settings for general video devices: pairs the device announce request packet with the
  /// "telvonex-video" service and the generic device type.
  /// </summary>
  internal class BonjourDeviceSearchInfo : IBonjourSearchInfo
  {
    private const string TelvonexVideo = "telvonex-video";

    public BonjourDeviceSearchInfo()
    {
      BonjourSearchPacket = PacketData.DeviceAnnounceRequestPacket;
      ValidDeviceType = DeviceType.GenericTelvonexDevice;
      Service = TelvonexVideo;
    }

    public IReadOnlyList<byte> BonjourSearchPacket { get; }

    public string Service { get; }

    public DeviceType ValidDeviceType { get; }
  }
}
