/*
 * Wraps a native dewarp pointer and exposes its pan, tilt, effect level and field of view as
 * read/write double properties, plus a tilt orientation query and a redraw request. Every member
 * passes the stored pointer straight to a NativeModule function, so the class holds no state
 * beyond that pointer.
 */
namespace MediaEngine_Intermediate_DirectShow
{
    public class DewarpPtzControlProxyBridge
    {
        /// <summary>
        /// Set once in the constructor and never freed or replaced here, so it must stay valid for
        /// as long as the bridge is used; a null pointer is passed on unchecked.
        /// </summary>
        unsafe DewarpPtzControlProxy* m_pDewarpPtzControl;

        public unsafe DewarpPtzControlProxyBridge(DewarpPtzControlProxy* pVideoTransformProxy)
        {
            m_pDewarpPtzControl = pVideoTransformProxy;
        }

        /// <summary>
        /// Pan and Tilt read and write degrees, going by the native function names; no range check
        /// is done on this side.
        /// </summary>
        public unsafe double Pan
        {
            get
            {
                return NativeModule.FisheyeVideoTransformProxy_GetPanDegrees(m_pDewarpPtzControl);
            }
            set
            {
                NativeModule.FisheyeVideoTransformProxy_SetPanDegrees(m_pDewarpPtzControl, value);
            }
        }

        public unsafe double Tilt
        {
            get
            {
                return NativeModule.FisheyeVideoTransformProxy_GetTiltDegrees(m_pDewarpPtzControl);
            }
            set
            {
                NativeModule.FisheyeVideoTransformProxy_SetTiltDegrees(m_pDewarpPtzControl, value);
            }
        }

        public unsafe double EffectLevel
        {
            get
            {
                return NativeModule.FisheyeVideoTransformProxy_GetEffectLevel(m_pDewarpPtzControl);
            }
            set
            {
                NativeModule.FisheyeVideoTransformProxy_SetEffectLevel(m_pDewarpPtzControl, value);
            }
        }

        public unsafe double FieldOfView
        {
            get
            {
                return NativeModule.FisheyeVideoTransformProxy_GetFieldOfView(m_pDewarpPtzControl);
            }
            set
            {
                NativeModule.FisheyeVideoTransformProxy_SetFieldOfView(m_pDewarpPtzControl, value);
            }
        }

        public unsafe int GetTiltOrientation()
        {
            return (NativeModule.FisheyeVideoTransformProxy_GetTiltOrientation(m_pDewarpPtzControl));
        }
        
        public unsafe void RedrawFrame()
        {
            NativeModule.FisheyeVideoTransformProxy_RedrawFrame(m_pDewarpPtzControl);
        }
    }
}
