/*
 * COM interface for a decoder's deinterlacing, deblocking and quality settings, each an int with a
 * getter, a setter and a separate Props setter; PreserveSig leaves the HRESULTs as int returns to
 * check.
 */
using System.Reflection;
using System.Runtime.InteropServices;
using System.Security;

namespace CameraCompanion.Recordings.Private.FrameDecoding
{
    [SuppressUnmanagedCodeSecurity]
    [ComImport]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [Guid("ad61a4b9-b878-47c8-a2fa-ff18786dc520")]
    [Obfuscation(Exclude = true)]
    internal interface IAxMpegDecoder2
    {
        /// <summary>
        /// The value comes back through the out parameter; the int return is only the status code.
        /// </summary>
        [PreserveSig]
        int GetDeinterlaceFlags(out int value);

        [PreserveSig]
        int SetDeinterlaceFlags(int value);

        [PreserveSig]
        int SetDeinterlaceFlagsProps(int value);

        [PreserveSig]
        int GetDeblock(out int value);

        [PreserveSig]
        int SetDeblock(int value);

        [PreserveSig]
        int SetDeblockProps(int value);

        [PreserveSig]
        int GetQualitySettings(out int setting);

        [PreserveSig]
        int SetQualitySettings(int setting);

        [PreserveSig]
        int SetQualitySettingsProps(int setting);
    }
}
