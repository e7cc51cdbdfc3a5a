/*
 * Orders firmware version strings by parsing both with FirmwareVersionParser and comparing the
 * parsed versions; HasNewerFirmware uses the shared Instance and is true when the second version
 * sorts after the first.
 */
namespace CameraCompanion.SetupWizard.FirmwareUpgrade;

using System.Collections.Generic;
using CameraCompanion.Cameras.AddCameras.Firmware;

public class FirmwareComparer : Comparer<string>
{
    public static FirmwareComparer Instance { get; } = new FirmwareComparer();
    public static bool HasNewerFirmware(string currentFirmwareVersion, string anotherFirmwareVersion)
    {
        return Instance.Compare(currentFirmwareVersion, anotherFirmwareVersion) < 0;
    }

    public override int Compare(string x, string y)
    {
        var firmwareVersionX = FirmwareVersionParser.TryParseFirmware(x);
        var firmwareVersionY = FirmwareVersionParser.TryParseFirmware(y);
        // If either string fails to parse, the pair compares as equal, so HasNewerFirmware then
        // returns false.
        if (firmwareVersionX is null || firmwareVersionY is null)
        {
            return 0;
        }

        return firmwareVersionX.CompareTo(firmwareVersionY);
    }
}
