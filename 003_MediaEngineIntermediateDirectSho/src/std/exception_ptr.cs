/*
 * A 16-byte opaque value type that is copied and destroyed only through the two native helpers
 * below, never by touching its bytes from managed code.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace std
{
    [NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 16)]
    unsafe struct exception_ptr
    {
        [SpecialName]
        public static void CopyPointer(exception_ptr* destination, exception_ptr* source)
        {
            NativeModule.__ExceptionPtrCopy(destination, source);
        }

        [SpecialName]
        public static void DestroyPointer(exception_ptr* pointer)
        {
            NativeModule.__ExceptionPtrDestroy(pointer);
        }
    }
}
