/*
 * Keeps, for each camera, a list of per-disk recording snapshots, and guards every read and update
 * with one lock. Queries return the earliest recording across a camera's disks, or the snapshot
 * for one disk. Updates replace a disk's snapshot, either with a full new snapshot or with one
 * built from a storage disruption notification. When disk retrieval failed, the oldest-recording
 * query returns null and the disk query returns a snapshot marked as a storage error. Updates for
 * cameras that are not already in the dictionary are ignored.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CameraCompanion.Cameras;
using CameraCompanion.Metadata.StorageDisruptionEvent;

namespace CameraCompanion.Recordings.Cache
{
    public class DeviceRecordingStatus
    {
        /// <summary>
        /// This is the caller's dictionary reference, stored as passed; the lists inside it are
        /// changed in place by the update methods.
        /// </summary>
        private readonly Dictionary<CameraId, List<CameraRecordingStatus>> deviceRecordingStatusList;
        private readonly bool successfullyRetrievedDisks;
        private readonly object locker = new object();

        public DeviceRecordingStatus(Dictionary<CameraId, List<CameraRecordingStatus>> deviceRecordingStatusList, bool successfullyRetrievedDisks)
        {
            this.deviceRecordingStatusList = deviceRecordingStatusList;
            this.successfullyRetrievedDisks = successfullyRetrievedDisks;
        }

        public DateTime? GetOldestRecording(CameraId cameraId)
        {
            lock (locker)
            {
                // If the disk list could not be fetched, no camera's stored data is used.
                if (successfullyRetrievedDisks == false)
                {
                    return null;
                }

                if (deviceRecordingStatusList.TryGetValue(cameraId, out var recordingStatusList))
                {
                    // Disks without a time are skipped and the earliest remaining time wins, so
                    // null, 2 Jan and 1 Jan give 1 Jan; if every disk lacks a time, the result is
                    // null.
                    return recordingStatusList
                        .Where(info => info.OldestRecording != null)
                        .Select(info => info.OldestRecording)
                        .DefaultIfEmpty(null)
                        .Min();
                }

                return null;
            }
        }

        public CameraRecordingStatus TryGetDiskRecordingInfo(CameraId cameraId, string diskId)
        {
            lock (locker)
            {
                if (successfullyRetrievedDisks == false)
                {
                    // This snapshot is built for the failure case and is not stored; it still
                    // passes the disk id check, so a blank diskId throws here.
                    return new CameraRecordingStatus(cameraId, diskId, null, true);
                }

                // Returns null for an unknown camera or disk; if two entries share a disk id, the
                // first one found is returned.
                return deviceRecordingStatusList.TryGetValue(cameraId, out var recordingStatusList)
                ? recordingStatusList.FirstOrDefault(info => info.DiskId == diskId)
                : null;
            }
        }

        internal void UpdateDiskRecordingInfo(CameraId cameraId, CameraRecordingStatus diskRecordingInfo)
        {
            lock (locker)
            {
                if (deviceRecordingStatusList.TryGetValue(cameraId, out var recordingStatusList))
                {
                    // When the disk has no entry yet, itemToRemove is null and Remove finds
                    // nothing, so the call only adds the new entry.
                    var itemToRemove = recordingStatusList.FirstOrDefault(d => d.DiskId == diskRecordingInfo.DiskId);
                    recordingStatusList.Remove(itemToRemove);
                    recordingStatusList.Add(diskRecordingInfo);
                }
            }
        }

        internal void UpdateDiskRecordingInfo(CameraId cameraId, StorageDisruptionNotification notification)
        {
            lock (locker)
            {
                var diskId = notification.DiskId;
                // Only the Disruption state counts as an error; any other state clears the flag
                // for the disk.
                var hasStorageError = notification.StorageState == Devices.Storage.StorageState.Disruption;
                if (deviceRecordingStatusList.TryGetValue(cameraId, out var recordingStatusList))
                {
                    var itemToRemove = recordingStatusList.FirstOrDefault(d => d.DiskId == diskId);
                    recordingStatusList.Remove(itemToRemove);
                    // The notification has no recording time, so the previous oldest recording is
                    // kept; a disk that had no entry gets null.
                    recordingStatusList.Add(new CameraRecordingStatus(cameraId, diskId, itemToRemove?.OldestRecording, hasStorageError));
                }
            }
        }
    }
}
