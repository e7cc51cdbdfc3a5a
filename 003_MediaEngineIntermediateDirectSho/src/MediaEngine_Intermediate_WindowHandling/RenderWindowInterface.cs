using System;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;
using System.Windows;

namespace MediaEngine_Intermediate_WindowHandling
{
    /// <summary>
    /// Interface to handle native code managed window
    /// </summary>
    public partial class RenderWindowInterface : IDisposable
    {
        unsafe RenderWindowHandler* m_pRenderWindowHandler;

        /// <summary>
        /// Creates the native window handler; the windows it creates are children of parentWindow.
        /// </summary>
        /// <param name="parentWindow">handle of the window to create windows in</param>
        public unsafe RenderWindowInterface(IntPtr parentWindow)
        {
            // Allocated like the adapter provider: freed again if Construct throws.
            RenderWindowHandler* tempPointer = (RenderWindowHandler*)NativeModule.@new(8ul);
            bool requiresCleanUp = true;
            try
            {
                m_pRenderWindowHandler = tempPointer != null ? NativeModule.RenderWindowHandler_Construct(tempPointer, (HWND__*)parentWindow.ToPointer()) : null;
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
            RenderWindowHandler* tempPointer = m_pRenderWindowHandler;
            if (tempPointer != null)
            {
                NativeModule.RenderWindowHandler_Destroy(tempPointer);
                NativeModule.delete(tempPointer, 8ul);
            }

            m_pRenderWindowHandler = null;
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
            NativeModule.MediaEngine_Intermediate_Window_Handling_DestroyWindow((HWND__*)(hWnd.ToPointer()));
        }

        /// <summary>
        /// Create native window bridge handle
        /// </summary>
        /// <param name="x">x position</param>
        /// <param name="y">y position</param>
        /// <param name="width">width</param>
        /// <param name="height">height</param>
        /// <returns></returns>
        public unsafe IntPtr CreateRenderWindow(
            int x,
            int y,
            int width,
            int height)
        {
            // Returns the native render window handle. Dispose of it with the static
            // DestroyWindow.
            return (new IntPtr(NativeModule.RenderWindowHandler_CreateRenderWindow(m_pRenderWindowHandler,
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
            NativeModule.MediaEngine_Intermediate_Window_Handling_HideWindow((HWND__*)(hWnd.ToPointer()));
        }

        /// <summary>
        /// Modifies the z-order and position of a native window bridge handle child window
        /// </summary>
        /// <param name="hWnd">Handle to the child window to be moved</param>
        /// <param name="hwndToInsertAfter">Handle to the window that will be placed below the child window</param>
        /// <param name="x">Specifies the new position of the left side of the child window in client coordinates</param>
        /// <param name="y">Specifies the new position of the top of the child window in client coordinates</param>
        /// <param name="cx"> Specifies the new width of the child window, in pixels</param>
        /// <param name="cy">Specifies the new height of the child window, in pixels</param>
        /// <param name="flags">Specifies the window sizing and positioning flags</param>
        /// <returns>true if operation succeeded otherwise false</returns>
        [return: MarshalAs(UnmanagedType.U1)]
        public static unsafe bool SetPosition(
            IntPtr hWnd,
            IntPtr hwndToInsertAfter,
            int x,
            int y,
            int cx,
            int cy,
            UInt32 flags)
        {
            void* insertAfter = hwndToInsertAfter.ToPointer();
            return NativeModule.MediaEngine_Intermediate_Window_Handling_SetPosition((HWND__*)(hWnd.ToPointer()), (HWND__*)(insertAfter), x, y, cx, cy, flags);
        }

        /// <summary>
        /// Assigns the rectangle to the the native window bridge handle
        /// </summary>
        /// <param name="hWnd">window handle to assign rectangle to</param>
        /// <param name="newPosition">new position</param>
        /// <param name="newSize">new size</param>
        public static unsafe void SetClientRectangle(IntPtr hWnd, Point newPosition, Size newSize)
        {
            // Each double is cast toward zero, so 99.99 becomes 99. A fractional WPF size loses up
            // to one pixel on each telvonex.
            int height = (int)newSize.Height;
            int width = (int)newSize.Width;
            int y = (int)newPosition.Y;
            int x = (int)newPosition.X;

            NativeModule.MediaEngine_Intermediate_Window_Handling_SetClientRectangle((HWND__*)(hWnd.ToPointer()), x, y, width, height);
        }

        /// <summary>
        /// Show native window bridge handle graphically
        /// </summary>
        /// <param name="hWnd">window handle to show graphically</param>
        public static unsafe void ShowWindow(IntPtr hWnd)
        {
            NativeModule.MediaEngine_Intermediate_Window_Handling_ShowWindow((HWND__*)(hWnd.ToPointer()));
        }

        #region Managed Buffer

        /// <summary>
        /// Both branches call DisposeUnmanagedBuffer, so the buffer is released whether or not
        /// disposal was explicit.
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
