/*
 * Base for per-device session notifications. It exposes the device's serial number and product
 * type and gives each instance its own random identity.
 */
using System;
using CameraCompanion.Devices.ProductInfo;
using Common;

namespace CameraCompanion.Session.Notifications
{
    public abstract class SessionDeviceNotification : Notification, IEquatable<SessionDeviceNotification>
    {
        /// <summary>
        /// Equality and hashing rest on this per-instance Guid, so two notifications about the same
        /// device are never equal unless they are the same object.
        /// </summary>
        private readonly Guid id = Guid.NewGuid();

        protected SessionDeviceNotification(SessionDevice sessionDevice)
        {
            this.SessionDevice = sessionDevice;
        }

        public SessionDevice SessionDevice { get; }

        public SerialNumber SerialNumber => this.SessionDevice.SerialNumber;

        public ProductType ProductType => this.SessionDevice.ProductType;

        public override string ToString()
        {
            return $"{this.GetType().UnderlyingSystemType.Name}: {this.SessionDevice.SerialNumber}, {this.SessionDevice.ProductType}";
        }

        public bool Equals(SessionDeviceNotification? other)
        {
            if (other == null)
            {
                return false;
            }

            return id.Equals(other.id);
        }

        public override bool Equals(object? obj)
        {
            if (obj == null)
            {
                return false;
            }

            if (ReferenceEquals(this, obj))
            {
                return true;
            }

            // Also requires the exact same runtime type, so objects of different subclasses never
            // match.
            return obj.GetType() == this.GetType() && this.Equals((SessionDeviceNotification)obj);
        }

        public override int GetHashCode()
        {
            return this.id.GetHashCode();
        }
    }
}
