/*
 * Keeps one render window per host Window and tracks which video surfaces belong to each, in two
 * maps: attached windows, and windows already detached but still holding surfaces. Attaching a
 * window builds a geometry service through the provider and shows it. Detaching a window that
 * still has surfaces parks it in the delayed map after PrepareClose, and the DetachVideo that
 * removes its last surface closes and disposes it. One lock on the attached map guards both maps;
 * C# locks are reentrant, so methods that call FindRenderWindowData or DetachRenderWindow while
 * holding it do not deadlock.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using Telvonex.UI.UIDispatcher;

namespace Telvonex.MediaEngine.UI.Private
{
    using Core.DependencyInjection;
    using Core.Logging;
    using Services.Rendering;
    using Streaming;

    [SingleInstance]
    internal class RenderWindowService : IRenderWindowService
    {
        private readonly IDispatcherService dispatcherService;
        /// <summary>
        /// Windows attached through AttachRenderWindow; only these accept new surfaces and position
        /// updates.
        /// </summary>
        private readonly IDictionary<Window, RenderWindowData> renderWindowsData = new Dictionary<Window, RenderWindowData>();
        /// <summary>
        /// Windows detached while surfaces were still attached; an entry leaves when its last
        /// surface is detached.
        /// </summary>
        private readonly IDictionary<Window, RenderWindowData> delayedRenderWindowsData = new Dictionary<Window, RenderWindowData>();
        /// <summary>
        /// Factory for one geometry service per attached window.
        /// </summary>
        private readonly Func<RenderWindowGeometryParameters, IRenderWindowGeometryService> provider;

        public RenderWindowService(
            IDispatcherService dispatcherService,
            Func<RenderWindowGeometryParameters, IRenderWindowGeometryService> provider)
        {
            this.dispatcherService = dispatcherService;
            this.provider = provider;
        }

        public bool IsRenderWindowAttached(Window window)
        {
            lock (renderWindowsData)
            {
                return renderWindowsData.ContainsKey(window);
            }
        }

        public void AttachRenderWindow(RenderWindowGeometryParameters parameters)
        {
            lock (renderWindowsData)
            {
                // A second attach for the same host is logged as fatal, and the existing render
                // window is kept.
                if (renderWindowsData.ContainsKey(parameters.PrimaryWindow))
                {
                    Log.Fatal("A render window is already attached to the window {0}", parameters.PrimaryWindow);
                    Telvonex.Core.Contracts.Asserter.Requires(false, "A render window is already attached to the window");
                    return;
                }

                // Show runs inside the lock, so the entry is added only after the window is
                // visible and its render service exists.
                var renderWindowGeometryService = this.provider(parameters);
                var renderService = renderWindowGeometryService.Show();
                var renderWindowData = new RenderWindowData(
                    parameters.PrimaryWindow,
                    renderService,
                    renderWindowGeometryService);

                renderWindowsData.Add(parameters.PrimaryWindow, renderWindowData);
            }
        }

        public void DetachRenderWindow(Window owner)
        {
            lock (renderWindowsData)
            {
                RenderWindowData renderWindowData;
                var wasInDelayedData = false;

                // The delayed map is checked first, so a call made from DetachVideo for a parked
                // window finds the window there.
                if (delayedRenderWindowsData.ContainsKey(owner))
                {
                    renderWindowData = delayedRenderWindowsData[owner];
                    delayedRenderWindowsData.Remove(owner);
                    wasInDelayedData = true;
                }
                else if (renderWindowsData.ContainsKey(owner))
                {
                    renderWindowData = renderWindowsData[owner];
                    renderWindowsData.Remove(owner);
                }
                else
                {
		            Log.Fatal("RenderWindow data does not exist: {0}", owner);
		            Telvonex.Core.Contracts.Asserter.Requires(false, "RenderWindow data does not exist");
                    return;
                }

                // Someone might still display video, keep the geometry service alive.
                if (renderWindowData.RenderSurfaceIds.Any())
                {
                    // Host events are unhooked and the background restored now, while the window
                    // keeps running for the remaining surfaces.
                    renderWindowData.RenderWindowGeometryService.PrepareClose();
                    this.delayedRenderWindowsData.Add(owner, renderWindowData);
                    return;
                }

                // A window taken from the delayed map already had PrepareClose, so only windows
                // closed straight away get it here. Example: detaching host A while it holds
                // surface s1 parks A; DetachVideo(s1) then empties A's set and calls back here,
                // which finds A in the delayed map, skips PrepareClose, and closes and disposes
                // it.
                if (!wasInDelayedData)
                {
                    renderWindowData.RenderWindowGeometryService.PrepareClose();
                }

                renderWindowData.RenderWindowGeometryService.Close();
                renderWindowData.RenderWindowGeometryService.Dispose();
            }
        }

        public RenderSurfaceId AttachVideo(FrameworkElement placeholder)
        {
            lock (renderWindowsData)
            {
                // A placeholder outside any window, or in a window without an attached render
                // window, including one that is only in the delayed map, yields null.
                var owner = Window.GetWindow(placeholder);
                if (owner == null)
                {
                    Log.Warn("Unable to attach video: owner is null");
                    return null;
                }

                if (!renderWindowsData.ContainsKey(owner))
                {
                    Log.Error("Unable to attach video: {0}", owner);
                    return null;
                }

                var renderWindowData = renderWindowsData[owner];
                var id = renderWindowData.RenderWindowGeometryService.AttachVideo(placeholder);
                // The id is recorded so FindRenderWindowData can later map it back to this window.
                renderWindowData.RenderSurfaceIds.Add(id);
                return id;
            }
        }

        /// <summary>
        /// Runs under the main lock; an unknown id is ignored after the lookup logs it.
        /// </summary>
        public void DetachVideo(RenderSurfaceId id)
        {
            lock (renderWindowsData)
            {
                var renderWindowData = FindRenderWindowData(id);
                if (renderWindowData == null)
                {
                    return;
                }

                // Removing the id first lets the check below tell whether it was the last surface.
                renderWindowData.RenderSurfaceIds.Remove(id);
                renderWindowData.RenderWindowGeometryService.DetachVideo(id);

                // If we have any delayed RenderWindows we close it down.
                if (!renderWindowData.RenderSurfaceIds.Any() &&
                    delayedRenderWindowsData.ContainsKey(renderWindowData.Owner))
                {
                    // Reenters the lock; DetachRenderWindow finds the owner in the delayed map and
                    // closes and disposes its render window.
                    this.DetachRenderWindow(renderWindowData.Owner);
                }
            }
        }

        /// <summary>
        /// Placeholders whose window is parked in the delayed map are not updated, because only
        /// attached windows are looked up.
        /// </summary>
        public void UpdatePositionAndSize(
            RenderSurfaceId id,
            FrameworkElement placeholder,
            System.Windows.Threading.DispatcherPriority? dispatcherPriority = null)
        {
            lock (renderWindowsData)
            {
                var owner = Window.GetWindow(placeholder);
                if (owner == null || !renderWindowsData.ContainsKey(owner))
                {
                    Log.Info("Unable to update render surface ({0}) position and size, owner does not exist", id);
                    return;
                }

                renderWindowsData[owner].RenderWindowGeometryService.UpdatePositionAndSize(id, placeholder, dispatcherPriority);
            }
        }

        /// <summary>
        /// An owner without an attached render window is ignored.
        /// </summary>
        public void UpdatePositionAndSize(Window owner)
        {
            lock (renderWindowsData)
            {
                if (!renderWindowsData.ContainsKey(owner))
                {
                    return;
                }

                renderWindowsData[owner].RenderWindowGeometryService.UpdatePositionAndSize();
            }
        }

        /// <summary>
        /// Finds the window data on the calling thread, then opens the stream on the UI thread
        /// through the dispatcher service; an unknown id yields a task with a null result.
        /// </summary>
        public Task<IStreamController> OpenStreamAsync(RenderSurfaceId id, StreamConfiguration configuration, CancellationToken ct)
        {
            var data = this.FindRenderWindowData(id);
            return this.dispatcherService.DispatchOnUIThread(() => data?.RenderService.OpenStreamAsync(id, configuration, ct) ?? Task.FromResult<IStreamController>(null));
        }

        /// <summary>
        /// An unknown id is logged by the lookup and ignored.
        /// </summary>
        public void SetVisibility(RenderSurfaceId id, bool visible)
        {
            this.FindRenderWindowData(id)?.RenderWindowGeometryService.SetVisibility(id, visible);
        }

        public bool GetVisibility(RenderSurfaceId id)
        {
            // An unknown id makes the lookup return null, so this call reports not visible.
            return FindRenderWindowData(id)?.RenderWindowGeometryService.GetVisibility(id) ?? false;
        }

        /// <summary>
        /// Scans the attached map and then the delayed map for the set holding the id, and returns
        /// null with a warning when neither has it; the cost grows with the number of windows and
        /// surfaces.
        /// </summary>
        private RenderWindowData FindRenderWindowData(RenderSurfaceId renderSurfaceId)
        {
            lock (renderWindowsData)
            {
                // Lookup in current render seans.
                var renderWindowData = renderWindowsData.FirstOrDefault(pair => pair.Value.RenderSurfaceIds.Any(id => id == renderSurfaceId)).Value;
                if (renderWindowData == null)
                {
                    // Lookup in delayed render sessions.
                    renderWindowData = this.delayedRenderWindowsData.FirstOrDefault(pair => pair.Value.RenderSurfaceIds.Any(id => id == renderSurfaceId)).Value;
                }

                if (renderWindowData == null)
                {
                    Log.Warn("Renderwindow does not exist");
                }

                return renderWindowData;
            }
        }
    }
}
