// The device-model groups that the program treats apart. The code names the groups but holds none of
// their hardware ids, so none is written here: the ids are data, read once from HardwareSupport.json
// beside the program (one array of hardware-id strings per group). The file ships with every array
// empty, and a missing file means empty lists: no model is treated apart until the file lists it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using Telvonex.Firmware.FirmwareInfo;

namespace CameraCompanion
{
    public static class HardwareSupport
    {
        private static readonly Dictionary<string, HardwareId[]> Groups = Load();

        private static readonly HardwareId[] MiniCameras = Group("MiniCamera");

        private static readonly HardwareId[] CompanionCubes = Group("CompanionCube");

        private static readonly HardwareId[] M1065 = Group("M1065");

        /// <summary>The door station A8004, or null when the data file lists none.</summary>
        public static readonly HardwareId HardwareIdDoorStationA8004 = Group("DoorStationA8004").FirstOrDefault();

        public static readonly IReadOnlyList<HardwareId> HardwareIdsDoorStationA8105E = Group("DoorStationA8105E");

        public static bool IsMiniCamera(HardwareId hardwareId)
        {
            return MiniCameras.Contains(hardwareId);
        }

        public static bool IsCompanionCube(HardwareId hardwareId)
        {
            return CompanionCubes.Contains(hardwareId);
        }

        public static bool IsM1065(HardwareId hardwareId)
        {
            return M1065.Contains(hardwareId);
        }

        private static HardwareId[] Group(string name)
        {
            return Groups.TryGetValue(name, out var ids) ? ids : Array.Empty<HardwareId>();
        }

        private static Dictionary<string, HardwareId[]> Load()
        {
            var path = Path.Combine(AppContext.BaseDirectory, "HardwareSupport.json");
            if (!File.Exists(path))
            {
                return new Dictionary<string, HardwareId[]>();
            }

            var groups = JsonSerializer.Deserialize<Dictionary<string, string[]>>(File.ReadAllText(path));
            return groups.ToDictionary(g => g.Key, g => g.Value.Select(id => new HardwareId(id)).ToArray());
        }
    }
}
