using System;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;
using System.Windows;

namespace MediaEngine_Intermediate_WindowHandling
{
    /// <summary>
    /// Interface to handle native code managed window
    /// </summary>
    public partial class RenderSurfaceInterface : IDisposable
    {
        unsafe RenderSurfaceHandler* m_pRenderSurfaceHandler;

        /// <summary>
        /// Creates the native window handler; the windows it creates are children of parentWindow.
        /// </summary>
        /// <param name="parentWindow">handle of the window to create windows in</param>
        public unsafe RenderSurfaceInterface(IntPtr parentWindow)
        {
            // Allocated like the adapter provider: freed again if Construct throws.
            RenderSurfaceHandler* tempPointer = (RenderSurfaceHandler*)NativeModule.@new(8ul);
            bool requiresCleanUp = true;
            try
            {
                m_pRenderSurfaceHandler = tempPointer != null ? NativeModule.RenderSurfaceHandler_Construct(tempPointer, (HWND__*)parentWindow.ToPointer()) : null;
                requiresCleanUp = false;
            }
            finally
            {
                if (requiresCleanUp)
                {
                    NativeModule.delete(tempPointer, 8ul);
                }
            }
        }

        /// <summary>
        /// Releases the native window handler; a second call does nothing.
        /// </summary>
        unsafe void DisposeUnmanagedBuffer()
        {
            RenderSurfaceHandler* tempPointer = m_pRenderSurfaceHandler;
            if (tempPointer != null)
            {
                NativeModule.RenderSurfaceHandler_Destroy(tempPointer);
                NativeModule.delete(tempPointer, 8ul);
            }

            m_pRenderSurfaceHandler = null;
        }

        /// <summary>
        /// Destructor handling unmanaged code
        /// </summary>
        void DestroyWindow()
        {
            DisposeUnmanagedBuffer();
        }

        /// <summary>
        /// Destroy's native window bridge handle
        /// </summary>
        /// <param name="hWnd">window handle to destroy</param>
        public static unsafe void DestroyWindow(IntPtr hWnd)
        {
            // The handle is cast straight to a native HWND, and IntPtr.Zero becomes a null HWND.
            NativeModule.RenderSurfaceHandler_DestroyWindow((HWND__*)hWnd.ToPointer());
        }

        /// <summary>
        /// Create native window bridge handle
        /// </summary>
        /// <param name="x">x position</param>
        /// <param name="y">y position</param>
        /// <param name="width">width</param>
        /// <param name="height">height</param>
        /// <returns></returns>
        public unsafe IntPtr CreateChildWindow(
            int x,
            int y,
            int width,
            int height)
        {
            // Returns the native child window handle as an IntPtr. Release it with
            // DestroyWindow(IntPtr).
            return (new IntPtr(
                NativeModule.RenderSurfaceHandler_CreateChildWindow(m_pRenderSurfaceHandler,
                    x,
                    y,
                    width,
                    height)));
        }

        /// <summary>
        /// Hide native window bridge handle graphically
        /// </summary>
        /// <param name="hWnd">window handle to hide graphically</param>
        public static unsafe void HideWindow(IntPtr hWnd)
        {
            NativeModule.RenderSurfaceHandler_HideWindow((HWND__*)hWnd.ToPointer());
        }

        /// <summary>
        /// Assigns the rectangle to the the native window bridge handle
        /// </summary>
        /// <param name="hWnd">window handle to assign rectangle to</param>
        /// <param name="newPosition">new position</param>
        /// <param name="newSize">new size</param>
        public static unsafe void SetClientRectangle(IntPtr hWnd, Point newPosition, Size newSize)
        {
            // Each double is cast toward zero, so 10.9 becomes 10 and -0.5 becomes 0. Negative
            // sizes pass through.
            int height = (int)newSize.Height;
            int width = (int)newSize.Width;
            int y = (int)newPosition.Y;
            int x = (int)newPosition.X;

            NativeModule.RenderSurfaceHandler_SetClientRectangle((HWND__*)hWnd.ToPointer(), x, y, width, height);
        }

        /// <summary>
        /// Show native window bridge handle graphically
        /// </summary>
        /// <param name="hWnd">window handle to show graphically</param>
        public static unsafe void ShowWindow(IntPtr hWnd)
        {
            NativeModule.RenderSurfaceHandler_ShowWindow((HWND__*)hWnd.ToPointer());
        }

        public static unsafe void SetHasStream(IntPtr hWnd, [MarshalAs(UnmanagedType.U1)] bool value)
        {
            NativeModule.RenderSurfaceHandler_SetHasStream((HWND__*)hWnd.ToPointer(), value);
        }

        #region Managed Buffer

        /// <summary>
        /// Both branches release the unmanaged buffer, so explicit and finalizer-driven disposal
        /// clean up the same way.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool argument)
        {
            if (argument)
            {
                DisposeUnmanagedBuffer();
            }
            else
            {
                DisposeUnmanagedBuffer();
            }
        }

        #region IDisposable Members

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion

        #endregion
    }
}
