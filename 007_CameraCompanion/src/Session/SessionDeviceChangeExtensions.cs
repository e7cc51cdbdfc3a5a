/*
 * Filters session device notifications down to cameras and door stations and pairs each one with
 * the cameras built from its device; other product types are dropped.
 */
using CameraCompanion.Cameras;
using CameraCompanion.Devices.ProductInfo;
using System;
using System.Collections.Immutable;
using System.Reactive.Linq;
using CameraCompanion.Session.Notifications;

namespace CameraCompanion.Session
{
    public static class SessionDeviceChangeExtensions
    {
        public static IObservable<(SessionDeviceNotification SessionDeviceNotification, IImmutableList<Camera> Cameras)> WhereCameras(this IObservable<SessionDeviceNotification> sessionDeviceChanged)
        {
            // CreateCameras runs again for every notification and every subscriber, because Select
            // is evaluated per subscription.
            return sessionDeviceChanged
                .Where(CameraOrDoorStation)
                .Select(n => (n, n.SessionDevice.CreateCameras()));
        }

        private static bool CameraOrDoorStation(SessionDeviceNotification n)
        {
            return n.SessionDevice.ProductType == ProductType.Camera ||
                   n.SessionDevice.ProductType == ProductType.DoorStation;
        }
    }
}
