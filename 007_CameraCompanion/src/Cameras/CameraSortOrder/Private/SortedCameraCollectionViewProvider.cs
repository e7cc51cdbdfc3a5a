/*
 * Creates WPF collection views over camera lists that sort their items by the order held in the
 * camera sort order store. Each created view gets a CameraSorter as its custom sort and is
 * remembered in a list. A sort order notification then schedules a Refresh of every remembered
 * view on the UI thread. The sorter reads the store's current snapshot on each comparison, so a
 * refresh alone is enough to apply a new order.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.ComponentModel;
using System.Windows.Data;
using Telvonex.Core.DependencyInjection;
using Telvonex.UI.UIDispatcher;

namespace CameraCompanion.Cameras.CameraSortOrder.Private
{
    [SingleInstance]
    internal sealed class SortedCameraCollectionViewProvider : ISortedCameraCollectionViewProvider, IDisposable
    {
        private readonly ICameraSortOrderStore cameraSortOrderStore;

        private readonly IDispatcherService dispatcherService;

        private readonly IDisposable cameraSortOrderChangedSubscription;

        private readonly List<ICollectionView> createdCollectionViews = new();

        private readonly object locker = new();

        public SortedCameraCollectionViewProvider(ICameraSortOrderStore cameraSortOrderStore, ICameraSortOrderChangeNotifier cameraSortOrderChangeNotifier, IDispatcherService dispatcherService)
        {
            this.cameraSortOrderStore = cameraSortOrderStore;
            this.dispatcherService = dispatcherService;
            this.cameraSortOrderChangedSubscription = cameraSortOrderChangeNotifier.CameraSortOrderChanges
                .Subscribe(this.OnCameraSortOrderChanged);
        }

        public ICollectionView CreateCollectionView<T>(System.Collections.Generic.IList<T> cameraCollection)
            where T : ISortableCamera
        {
            // GetDefaultView returns the view shared by every caller that passes the same list, so
            // they all get the same sort. The cast expects a ListCollectionView, the type that
            // exposes CustomSort.
            var view = (ListCollectionView)CollectionViewSource.GetDefaultView(cameraCollection);
            view.CustomSort = new CameraSorter(this.cameraSortOrderStore);
            lock (this.locker)
            {
                this.createdCollectionViews.Add(view);
            }
            return view;
        }

        public void Dispose()
        {
            lock (this.locker)
            {
                this.createdCollectionViews.Clear();
            }

            this.cameraSortOrderChangedSubscription.Dispose();
        }

        private void OnCameraSortOrderChanged(CameraSortOrderChangeNotification obj)
        {
            // Collection views must be refreshed on their dispatcher thread, so the refresh is
            // queued there instead of running on the publishing thread.
            this.dispatcherService.BeginDispatchOnUIThread(() =>
            {
                lock (this.locker)
                {
                    foreach (var view in this.createdCollectionViews)
                    {
                        view.Refresh();
                    }
                }
            });
        }

        private class CameraSorter : IComparer
        {
            private readonly ICameraSortOrderStore cameraService;

            public CameraSorter(ICameraSortOrderStore cameraService)
            {
                this.cameraService = cameraService;
            }

            /// <summary>
            /// Nulls and cameras absent from the order sort last, and two absent cameras compare
            /// equal. Example with order [A, B]: Compare(B, A) finds indexes 1 and 0 and returns 1,
            /// placing B after A.
            /// </summary>
            public int Compare(object x, object y)
            {
                if (x == null)
                {
                    return 1;
                }

                if (y == null)
                {
                    return -1;
                }

                var xId = ((ISortableCamera)x).CameraId;
                var yId = ((ISortableCamera)y).CameraId;

                // Read on every comparison, so each sort uses the latest published snapshot.
                var sortOrder = this.cameraService.SortedCameraIds;

                var xIndex = sortOrder.IndexOf(id => id == xId);
                var yIndex = sortOrder.IndexOf(id => id == yId);

                if (xIndex == yIndex)
                {
                    return 0;
                }

                if (xIndex == -1)
                {
                    return 1;
                }

                if (yIndex == -1)
                {
                    return -1;
                }

                if (xIndex >= yIndex)
                {
                    return 1;
                }

                return -1;
            }
        }
    }
}
