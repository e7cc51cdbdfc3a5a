/*
 * Persists the view mode chosen for each display area in a settings value that holds a list of
 * records. Each record carries an area identifier, a camera id and a view mode. A record is found
 * by area identifier alone. On read, a record that belongs to a different camera is treated as
 * stale and is deleted. Every access takes the same lock. Writes copy the list, change the copy
 * and assign a new list sorted by area identifier back to the setting. ViewModeSettingSerializable
 * is the XML record type, and its equality compares the camera id string and the area identifier.
 */
using System.Linq;

namespace CameraCompanion.Media.ViewModes.Private
{
    using System;
    using System.Collections.Generic;
    using System.Xml.Serialization;
    using Telvonex.Core.Contracts;
    using Telvonex.Core.DependencyInjection;

    using CameraCompanion.Cameras;

    using global::Common.Settings;

    [SingleInstanceAttribute]
    internal class SelectedViewModeSettingService : ISelectedViewModeSettingService
    {
        private readonly ISelectedViewModesSetting selectedViewModesSetting;
        /// <summary>
        /// Serialises the read-modify-assign sequences, so two concurrent writes cannot each start
        /// from the same old list and lose one update.
        /// </summary>
        private readonly object locker = new object();

        public SelectedViewModeSettingService(ISelectedViewModesSetting selectedViewModesSetting)
        {
            this.selectedViewModesSetting = selectedViewModesSetting;
        }

        public void StoreSelectedViewMode(CameraId cameraId, string areaIdentifier, ViewMode viewMode)
        {
            Parameter.RequiresNotNullOrWhiteSpace(areaIdentifier);

            lock (locker)
            {
                // ToList copies the list but not the records. A matched record is therefore the
                // same object held by the current setting, and it is edited in place before the
                // list is assigned back.
                List<ViewModeSettingSerializable> list = selectedViewModesSetting.Value.List.ToList();
                // The area identifier is the only key. Storing camera B with Panorama for area
                // "2x2_1", which held camera A with Quad, overwrites that record instead of adding
                // a second one.
                ViewModeSettingSerializable setting = list.FirstOrDefault(setting => setting.AreaIdentifier == areaIdentifier);

                if (setting != null)
                {
                    setting.CameraId = cameraId;
                    setting.ViewMode = viewMode;
                }
                else
                {
                    list.Add(new ViewModeSettingSerializable
                    {
                        CameraId = cameraId,
                        AreaIdentifier = areaIdentifier,
                        ViewMode = viewMode
                    });
                }

                UpdateSetting(list);
            }
        }

        public bool TryGetSelectedViewMode(CameraId cameraId, string areaIdentifier, out ViewMode viewMode)
        {
            Parameter.RequiresNotNullOrWhiteSpace(areaIdentifier);

            lock (locker)
            {
                ViewModeSettingSerializable setting = selectedViewModesSetting.Value.List.FirstOrDefault(setting => setting.AreaIdentifier == areaIdentifier);

                if (setting != null)
                {
                    // An area that matches but holds another camera's id means the area was
                    // reused. The old record is removed and the method falls through to the
                    // default.
                    if (setting.CameraId == cameraId)
                    {
                        viewMode = setting.ViewMode;
                        return true;
                    }

                    List<ViewModeSettingSerializable> list = selectedViewModesSetting.Value.List.ToList();
                    list.Remove(setting);

                    UpdateSetting(list);
                }

                // With no usable record, the out value is Single and the method returns false.
                viewMode = ViewMode.Single;
                return false;
            }
        }

        public bool RemoveSelectedViewModes(CameraId cameraId)
        {
            lock (locker)
            {
                // Gathers the camera's records from every area, so one call clears them all.
                List<ViewModeSettingSerializable> existingSettings = selectedViewModesSetting.Value.List.Where(s => s.CameraId == cameraId).ToList();

                if (!existingSettings.Any())
                {
                    return false;
                }

                // Except removes records that compare equal by camera id string and area
                // identifier, and the remaining records are written back.
                UpdateSetting(selectedViewModesSetting.Value.List.Except(existingSettings));
                return true;
            }
        }

        public bool HasAnySelectedViewMode(CameraId cameraId)
        {
            lock (locker)
            {
                return selectedViewModesSetting.Value.List.Any(s => s.CameraId == cameraId);
            }
        }

        private void UpdateSetting(IEnumerable<ViewModeSettingSerializable> updatedList)
        {
            // Sorting by area identifier gives the stored list the same order no matter how the
            // records were added or removed.
            selectedViewModesSetting.Value = new SerializableList<ViewModeSettingSerializable>(updatedList.OrderBy(s => s.AreaIdentifier));
        }
    }

    [SerializableAttribute]
    [XmlTypeAttribute("SelectedViewMode")]
    public class ViewModeSettingSerializable : IEquatable<ViewModeSettingSerializable>
    {
        /// <summary>
        /// CameraId is not serialised itself. It round-trips through IdString, and each read builds
        /// a new CameraId from the stored string.
        /// </summary>
        [XmlIgnoreAttribute]
        public CameraId CameraId
        {
            get => new CameraId(IdString);
            set => IdString = value.ToString();
        }

        [XmlElementAttribute("CameraId")]
        public string IdString { get; set; }

        [XmlElementAttribute("AreaIdentifier")]
        public string AreaIdentifier { get; set; }

        [XmlElementAttribute("ViewMode")]
        public ViewMode ViewMode { get; set; }

        public static bool operator ==(ViewModeSettingSerializable obj1, ViewModeSettingSerializable obj2)
        {
            return EqualsImplementation(obj1, obj2);
        }

        public static bool operator !=(ViewModeSettingSerializable obj1, ViewModeSettingSerializable obj2)
        {
            return !EqualsImplementation(obj1, obj2);
        }

        public override int GetHashCode()
        {
            return (IdString + AreaIdentifier + ViewMode.ToString()).GetHashCode();
        }

        public bool Equals(ViewModeSettingSerializable other)
        {
            return EqualsImplementation(other);
        }

        public override bool Equals(object obj)
        {
            return EqualsImplementation((ViewModeSettingSerializable)obj);
        }

        /// <summary>
        /// Handles a null left operand. Two nulls are equal, and null compared with a non-null
        /// record is not.
        /// </summary>
        private static bool EqualsImplementation(ViewModeSettingSerializable obj1, ViewModeSettingSerializable obj2)
        {
            if (obj1 is null)
            {
                return obj2 is null;
            }

            return obj1.EqualsImplementation(obj2);
        }

        /// <summary>
        /// Both strings are compared ordinally, and ViewMode is left out. Two records for the same
        /// camera and area with different modes therefore count as equal.
        /// </summary>
        private bool EqualsImplementation(ViewModeSettingSerializable other)
        {
            if (!string.Equals(IdString, other?.IdString, System.StringComparison.Ordinal))
            {
                return false;
            }

            return string.Equals(AreaIdentifier, other?.AreaIdentifier, System.StringComparison.Ordinal);
        }
    }
}
