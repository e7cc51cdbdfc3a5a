/*
 * Keeps the camera order as an immutable list of camera ids, lets callers replace it, and
 * publishes a notification for each change.
 */
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using System;
using CameraCompanion.Session.Notifications;
using CameraCompanion.Session;
using Common.Settings;
using Telvonex.Core.Contracts;
using Telvonex.PublicIntegrations.General;

namespace CameraCompanion.Cameras.CameraSortOrder
{
    using System.Reactive.Subjects;
    using Telvonex.Core.DependencyInjection;

    internal interface ICameraSortOrderStore
    {
        IObservable<CameraSortOrderChangeNotification> CameraSortOrderChanges { get; }

        /// <summary>
        /// The current order, as the ids in sorted sequence.
        /// </summary>
        IImmutableList<CameraId> SortedCameraIds { get; }

        /// <summary>
        /// Replaces the stored order with the given ids.
        /// </summary>
        void SetCameraSortOrder(IImmutableList<CameraId> orderedCameraIds);
    }
}
