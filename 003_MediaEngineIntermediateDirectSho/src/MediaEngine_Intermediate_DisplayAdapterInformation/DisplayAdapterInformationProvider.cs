/*
 * Owns one native D3D information object, created in the constructor and released by Dispose.
 * Through it, the class reports whether the software Basic Render Driver is in use and lists the
 * display adapters. Both queries lock syncRoot, so they never run at the same time on one
 * instance. Adapter descriptions arrive as native strings that are copied and then freed one by
 * one.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Telvonex.MediaEngine.Services.DisplayAdapter;

namespace MediaEngine_Intermediate_DisplayAdapterInformation
{
    /// <summary>
    /// Provider of Direct3D information about the current display adapter
    /// </summary>
    public class DisplayAdapterInformationProvider : System.IDisposable
    {
        /// <summary>
        /// Lock object for the two query methods; it is created after the provider.
        /// </summary>
        object syncRoot;
        unsafe D3DInformationProvider* m_provider;

        /// <summary>
        /// Constructor
        /// </summary>
        public unsafe DisplayAdapterInformationProvider()
        {
            // Raw memory is allocated first and the object is constructed in place. The
            // requiresCleanUp flag frees that memory in finally if Construct throws, and it is
            // cleared only once construction returns. If allocation returns null, no construction
            // runs and the provider stays null.
            D3DInformationProvider* tempPointer = (D3DInformationProvider*)NativeModule.@new(40ul);
            bool requiresCleanUp = true;
            D3DInformationProvider* provider;
            try
            {
                 if (tempPointer != null)
                 {
                     provider = NativeModule.D3DInformationProvider_Construct(tempPointer);
                 }
                 else
                 {
                     provider = null;
                 }
                 requiresCleanUp = false;
            }
            finally
            {
                if (requiresCleanUp == true)
                {
                    NativeModule.delete(tempPointer, 40ul);
                }
            }
            m_provider = provider;
            syncRoot = new object();
        }

        /// <summary>
        /// Whether Direct3D renders through the software Basic Render Driver, i.e. without a
        /// hardware adapter
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool IsUsingBasicRenderDriver()
        {
            lock (syncRoot)
            {
                return NativeModule.D3DInformationProvider_IsUsingBasicRenderDriver(m_provider);
            }
        }

        /// <summary>
        /// The display adapters, in their default order
        /// </summary>
        public unsafe IList<DisplayAdapterInformation> GetDisplayAdapterInformation()
        {
            List<DisplayAdapterInformation> adapters = new List<DisplayAdapterInformation>();
            lock (syncRoot)
            {
                // Loops over indexes 0 to count-1. An adapter whose GetAdapter call fails is
                // skipped, but its index is still used. With count 3 and index 1 failing, the list
                // holds adapters with DeviceIndex 0 and 2.
                uint count = NativeModule.D3DInformationProvider_GetAdapterCount(m_provider);
                for (uint index = 0; index < count; index++)
                {
                    uint deviceId;
                    ushort* description;
                    if (NativeModule.D3DInformationProvider_GetAdapter(m_provider, index, &deviceId, &description))
                    {
                        // The description is copied into a managed string before SysFreeString
                        // releases the native one.
                        adapters.Add(new DisplayAdapterInformation(deviceId, index, new string((char*)description)));
                        NativeModule.SysFreeString(description);
                    }
                }
            }

            return adapters;
        }

        /// <summary>
        /// Releases the native provider
        /// </summary>
        private unsafe void DestroyManager()
        {
            // Destroy runs before the memory is freed with the same size used to allocate it. The
            // field is then cleared, so a second call does nothing.
            D3DInformationProvider* tempPointer = m_provider;
            if (tempPointer != null)
            {
                NativeModule.D3DInformationProvider_Destroy(tempPointer);
                NativeModule.delete(tempPointer, 40ul);
            }
            m_provider = null;
        }

        /// <summary>
        /// Dispose pattern implementation
        /// </summary>
        /// <param name="argument">if true explicitly disposed too</param>
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool argument)
        {
            if (argument)
            {
                DestroyManager();
            }
        }

        #region IDisposable Members

        /// <summary>
        /// Explicitly releases the native provider when not used any longer
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion
    }
}
