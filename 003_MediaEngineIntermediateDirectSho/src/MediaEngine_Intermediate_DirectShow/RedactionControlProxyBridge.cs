/*
 * Wraps a native redaction control pointer and forwards mask operations to NativeModule. It can
 * create masks and set each mask's effect, end-point and interpolation flags. It can also add or
 * delete timestamped key frames, set opacity and the background effect, and request a redraw. The
 * class keeps no state beyond the pointer, and no argument is checked on this side.
 */
using System.Runtime.InteropServices;

namespace MediaEngine_Intermediate_DirectShow
{
    public class RedactionControlProxyBridge
    {
        /// <summary>
        /// Never freed here, so it must stay valid while the bridge is used.
        /// </summary>
        unsafe RedactionControlProxy* m_pRedactionControl;

        public unsafe RedactionControlProxyBridge(RedactionControlProxy* pRedactionControlProxy)
        {
            m_pRedactionControl = pRedactionControlProxy;
        }

        /// <summary>
        /// Forwards a reset to the native controller, which decides what it clears.
        /// </summary>
        public unsafe void ResetController()
        {
            NativeModule.RedactionControlProxy_ResetController(m_pRedactionControl);
        }

        public unsafe int BackgroundMaskEffect
        {
            get
            {
                return NativeModule.RedactionControlProxy_GetBackgroundMaskEffect(m_pRedactionControl);
            }
            set
            {
                NativeModule.RedactionControlProxy_SetBackgroundMaskEffect(m_pRedactionControl, value);
            }
        }

        public unsafe void SetMaskingEffectOpacity(float opacity)
        {
            NativeModule.RedactionControlProxy_SetMaskingEffectOpacity(m_pRedactionControl, opacity);
        }

        /// <summary>
        /// Returns the native int result unchanged; the other mask methods take an int maskId and
        /// pass it on as is.
        /// </summary>
        public unsafe int CreateMask(int maskingEffect)
        {
            return NativeModule.RedactionControlProxy_CreateMask(m_pRedactionControl, maskingEffect);
        }

        public unsafe void SetMaskEffect(int maskId, int maskingEffect)
        {
            NativeModule.RedactionControlProxy_SetMaskEffect(m_pRedactionControl, maskId, maskingEffect);
        }

        public unsafe void SetMaskHasEndPoint(int maskId, [MarshalAs(UnmanagedType.U1)] bool hasEndPoint)
        {
            NativeModule.RedactionControlProxy_SetMaskHasEndPoint(m_pRedactionControl, maskId, hasEndPoint);
        }

        public unsafe void SetMaskInterpolation(int maskId, [MarshalAs(UnmanagedType.U1)] bool interpolate)
        {
            NativeModule.RedactionControlProxy_SetMaskInterpolation(m_pRedactionControl, maskId, interpolate);
        }

        public unsafe void DeleteMask(int maskId)
        {
            NativeModule.RedactionControlProxy_DeleteMask(m_pRedactionControl, maskId);
        }

        /// <summary>
        /// Adds the key frame of the given mask at this timestamp, or replaces the one already
        /// there. The timestamp is passed unchanged, like in DeleteKeyFrame.
        /// </summary>
        public unsafe void AddOrReplaceKeyFrame(int maskId, long timeStamp, float positionX, float positionY, float sizeX, float sizeY)
        {
            NativeModule.RedactionControlProxy_AddOrReplaceKeyFrame(m_pRedactionControl, maskId, timeStamp, positionX, positionY, sizeX, sizeY);
        }

        /// <summary>
        /// Forwards maskId and timeStamp unchanged to the native delete.
        /// </summary>
        public unsafe void DeleteKeyFrame(int maskId, long timeStamp)
        {
            NativeModule.RedactionControlProxy_DeleteKeyFrame(m_pRedactionControl, maskId, timeStamp);
        }

        public unsafe void RedrawFrame()
        {
            NativeModule.RedactionControlProxy_RedrawFrame(m_pRedactionControl);
        }
    }
}
