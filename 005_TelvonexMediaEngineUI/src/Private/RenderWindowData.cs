/*
 * Groups what is kept for one owner window: the window, the render and geometry services used for
 * it, and the ids of the render surfaces registered under it.
 */
using System.Collections.Generic;
using System.Windows;
using Telvonex.MediaEngine.Services.Rendering;

namespace Telvonex.MediaEngine.UI.Private
{
    internal class RenderWindowData
    {
        public RenderWindowData(Window owner, IRenderService renderService, IRenderWindowGeometryService renderWindowGeometryService)
        {
            Owner = owner;
            RenderService = renderService;
            RenderWindowGeometryService = renderWindowGeometryService;
            // The list starts empty and stays mutable; callers add and remove ids through it, but
            // the property itself cannot be replaced.
            RenderSurfaceIds = new List<RenderSurfaceId>();
        }

        public Window Owner { get; }

        public IRenderService RenderService { get; }

        public IRenderWindowGeometryService RenderWindowGeometryService { get; }

        public IList<RenderSurfaceId> RenderSurfaceIds { get; }
    }
}
