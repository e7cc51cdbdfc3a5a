/*
 * Caches DeviceAttributes per serial number as tasks, so callers asking for the same device share
 * one request. Start subscribes to two streams: a connection going to Ok triggers a fetch through
 * the cache, and removal of a session device drops that device's entry. GetAttributesAsync picks
 * the NVR or camera retriever by product type. It reuses a cached task unless that task has
 * faulted, in which case the task is replaced so the device is queried again. Dispose ends both
 * subscriptions.
 */
using System;
using System.Collections.Generic;
using System.Reactive.Linq;
using System.Threading;
using System.Threading.Tasks;
using CameraCompanion.ApplicationStartup.Services;
using CameraCompanion.Devices.DeviceConnection;
using CameraCompanion.Devices.ProductInfo;
using CameraCompanion.Session;
using CameraCompanion.Session.Notifications;
using Telvonex.Core;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using Common;
using JetBrains.Annotations;
using Telvonex.Core.Contracts;

namespace CameraCompanion.Devices.Attributes.Private
{
   [SingleInstance]
   internal class DeviceAttributesStore : IDeviceAttributesStore, IAutoStartedPlugin, IDisposable
   {
      private readonly IConnectionStatusService connectionStatusService;
      private readonly ICameraAttributeRetriever cameraAttributeRetriever;
      private readonly INvrAttributeRetriever nvrAttributeRetriever;
      private readonly IDeviceFactory deviceFactory;
      /// <summary>
      /// Keyed by the serial number's string form. The dictionary holds the task itself, not its
      /// result, so a request still running is shared by every caller. A task that is not faulted
      /// stays here until ClearCache removes it.
      /// </summary>
      private readonly Dictionary<string, Task<DeviceAttributes>> cachedItems = new Dictionary<string, Task<DeviceAttributes>>();
      /// <summary>
      /// Guards cachedItems. Every read and write of the dictionary happens inside a lock on this
      /// object.
      /// </summary>
      private readonly object locker = new object();
      private readonly IProductTypeService productTypeService;

      private readonly ISessionDeviceNotifier sessionDeviceNotifier;
      private IDisposable connectionStatusChangedSubscription;
      private IDisposable sessionDeviceSubscription;
      private bool isDisposed;

      public DeviceAttributesStore(IConnectionStatusService connectionStatusService, 
         ICameraAttributeRetriever cameraAttributeRetriever, 
         INvrAttributeRetriever nvrAttributeRetriever, 
         IDeviceFactory deviceFactory, 
         IProductTypeService productTypeService, 
         ISessionDeviceNotifier sessionDeviceNotifier)
      {
         this.connectionStatusService = connectionStatusService;
         this.cameraAttributeRetriever = cameraAttributeRetriever;
         this.nvrAttributeRetriever = nvrAttributeRetriever;
         this.deviceFactory = deviceFactory;
         this.productTypeService = productTypeService;
         this.sessionDeviceNotifier = sessionDeviceNotifier;
      }

      public void Start()
      {
         // Only transitions to Ok are acted on. Each one fills or reuses the cache entry for that
         // serial number. The handler catches non-fatal failures itself, and FailOnFaulted is
         // attached to the task it returns.
         connectionStatusChangedSubscription = connectionStatusService.ConnectionStatusChanged.Where(notification => notification.NewStatus == ConnectionStatus.Ok).Subscribe(notification => HandleConnectionStatusChangedAsync(notification.SerialNumber).FailOnFaulted());
         // Removing a device from the session drops its cache entry, so the next request fetches
         // fresh attributes.
         sessionDeviceSubscription = sessionDeviceNotifier.SessionDeviceChanged.OfType<SessionDeviceRemovedNotification>().Subscribe(n => ClearCache(n.SerialNumber));
      }

      public void Dispose()
      {
         Dispose(true);
         GC.SuppressFinalize(this);
      }

      public Task<DeviceAttributes> GetAttributesAsync(SerialNumber serialNumber, ProductType productType)
      {
         // Builds a Device from the serial number and goes through the same cached path as the
         // Device overload.
         return GetAttributesAsync(deviceFactory.Create(serialNumber), productType);
      }

      public Task<DeviceAttributes> GetAttributesAsync(Device device, ProductType productType)
      {
         Parameter.RequiresNotNull(device);

         lock (locker)
         {
            // A running task, or one that completed without faulting, is handed back as is, so
            // repeated calls do not query the device again. A faulted task falls through and is
            // replaced, which lets a later call retry.
            if (TaskIsRunningOrCompletedWithoutErrors(device.SerialNumber, out var value))
            {
               return value;
            }

            // The task is created and stored while the lock is held, so two concurrent callers for
            // the same serial number cannot both start a request. CancellationToken.None is
            // passed, so a cached request is never cancelled from here.
            cachedItems[(string)device.SerialNumber] = GetAsync(device, productType, CancellationToken.None);

            return cachedItems[(string)device.SerialNumber];
         }
      }

      /// <summary>
      /// isDisposed makes the disposing branch run only on the first call.
      /// </summary>
      protected virtual void Dispose(bool disposing)
      {
         if (!isDisposed)
         {
            isDisposed = true;

            if (disposing)
            {
               connectionStatusChangedSubscription?.Dispose();
               sessionDeviceSubscription?.Dispose();
            }
         }

         connectionStatusChangedSubscription?.Dispose();
         sessionDeviceSubscription?.Dispose();
      }

      [UsedImplicitly]
      private async Task HandleConnectionStatusChangedAsync(SerialNumber serialNumber)
      {
         try
         {
            Device device = deviceFactory.Create(serialNumber);
            ProductType productType = productTypeService.Get(serialNumber);
            // Awaited only so that failures reach the catch below. The result is discarded; the
            // purpose is to populate the cache.
            await GetAttributesAsync(device, productType);
         }
         catch (Exception exception) when (exception.IsNotFatal())
         {
            // Non-fatal failures are only logged. If the retrieval itself faulted, its task stays
            // cached and the next GetAttributesAsync call replaces it.
            Log.Info($"Failed to refresh on connection status changed for {serialNumber}. {exception}");
         }
      }

      private bool TaskIsRunningOrCompletedWithoutErrors(SerialNumber serialNumber, out Task<DeviceAttributes> value)
      {
         // Returns true only when an entry exists and has not faulted. When it returns false,
         // value may still hold the faulted task, and the caller ignores it.
         return this.cachedItems.TryGetValue((string)serialNumber, out value) && !value.IsFaulted;
      }

      private Task<DeviceAttributes> GetAsync(Device device, ProductType productType, CancellationToken ct)
      {
         // Only PritaRo goes to the NVR retriever. Every other product type, including unknown
         // ones, is treated as a camera.
         return productType == ProductType.PritaRo ? nvrAttributeRetriever.GetAsync(device, ct) : cameraAttributeRetriever.GetAsync(device, ct);
      }

      private void ClearCache(SerialNumber serialNumber)
      {
         Log.Debug($"Clear device attribute cache for {serialNumber}.");
         lock (locker)
         {
            // Takes the same lock as GetAttributesAsync. Removing a serial number that is not
            // cached does nothing.
            this.cachedItems.Remove((string)serialNumber);
         }
      }
   }
}
