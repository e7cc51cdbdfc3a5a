using CameraCompanion.SetupWizard.Discovery.Private.Bonjour.Private;
using System.Collections.Generic;

namespace CameraCompanion.SetupWizard.Discovery.Private.Bonjour
{
  /// <summary>
  /// Search settings for video recorders: pairs the recorder announce request packet with the
  /// "pritaro" service and the device type results are expected to have.
  /// </summary>
  internal class BonjourPritaRoSearchInfo : IBonjourSearchInfo
  {
    private const string PritaRo = "pritaro";

    public BonjourPritaRoSearchInfo()
    {
      BonjourSearchPacket = PacketData.PritaRoAnnounceRequestPacket;
      ValidDeviceType = DeviceType.PritaRo;
      Service = PritaRo;
    }

    public IReadOnlyList<byte> BonjourSearchPacket { get; }

    public string Service { get; }

    public DeviceType ValidDeviceType { get; }
  }
}
