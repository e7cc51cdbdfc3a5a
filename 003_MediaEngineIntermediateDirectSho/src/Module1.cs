/*
 * Declares empty value types that carry nothing but a fixed byte size, so values of them take
 * exactly the declared number of bytes without any field being visible. Types marked
 * UnsafeValueType are treated by the runtime as holding unsafe buffers, which turns on its stack
 * buffer-overrun checks when they live on the stack. Some sizes appear more than once, for example
 * 44 bytes as NativeRecord44A, NativeRecord44B and NativeRecord44C. These are still separate types
 * that cannot be swapped for each other.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential, Size = 118), NativeCppClass, UnsafeValueType]
internal struct NativeRecord118
{
}

[StructLayout(LayoutKind.Sequential, Size = 31), UnsafeValueType, NativeCppClass]
internal struct NativeRecord31
{
}

[NativeCppClass, UnsafeValueType, StructLayout(LayoutKind.Sequential, Size = 35)]
internal struct NativeRecord35
{
}

[StructLayout(LayoutKind.Sequential, Size = 36), UnsafeValueType, NativeCppClass]
internal struct NativeRecord36A
{
}

[StructLayout(LayoutKind.Sequential, Size = 37), NativeCppClass, UnsafeValueType]
internal struct NativeRecord37
{
}

[UnsafeValueType, StructLayout(LayoutKind.Sequential, Size = 38), NativeCppClass]
internal struct NativeRecord38
{
}

[UnsafeValueType, StructLayout(LayoutKind.Sequential, Size = 39), NativeCppClass]
internal struct NativeRecord39
{
}

[UnsafeValueType, StructLayout(LayoutKind.Sequential, Size = 40), NativeCppClass]
internal struct NativeRecord40
{
}

[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 41), UnsafeValueType]
internal struct NativeRecord41
{
}

[NativeCppClass, UnsafeValueType, StructLayout(LayoutKind.Sequential, Size = 42)]
internal struct NativeRecord42
{
}

[StructLayout(LayoutKind.Sequential, Size = 43), NativeCppClass, UnsafeValueType]
internal struct NativeRecord43
{
}

/// <summary>
/// 0x2c is 44 in decimal; the hex sizes that follow likewise give 46, 47, 49, 51, 52 and 58 bytes,
/// matching the numbers in the names.
/// </summary>
[NativeCppClass, UnsafeValueType, StructLayout(LayoutKind.Sequential, Size = 0x2c)]
internal struct NativeRecord44C
{
}

[NativeCppClass, UnsafeValueType, StructLayout(LayoutKind.Sequential, Size = 0x2e)]
internal struct NativeRecord46
{
}

[UnsafeValueType, NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 0x2f)]
internal struct NativeRecord47
{
}

[NativeCppClass, UnsafeValueType, StructLayout(LayoutKind.Sequential, Size = 0x31)]
internal struct NativeRecord49
{
}

[NativeCppClass, UnsafeValueType, StructLayout(LayoutKind.Sequential, Size = 50)]
internal struct NativeRecord50
{
}

[NativeCppClass, UnsafeValueType, StructLayout(LayoutKind.Sequential, Size = 0x33)]
internal struct NativeRecord51
{
}

[StructLayout(LayoutKind.Sequential, Size = 0x34), NativeCppClass, UnsafeValueType]
internal struct NativeRecord52
{
}

[StructLayout(LayoutKind.Sequential, Size = 0x3a), NativeCppClass, UnsafeValueType]
internal struct NativeRecord58
{
}

/// <summary>
/// From here on the types lack UnsafeValueType, so the runtime adds no buffer-overrun checks for
/// them. NativeRecord20A and NativeRecord20B are both 20 bytes yet distinct types.
/// </summary>
[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 20)]
internal struct NativeRecord20A
{
}

[StructLayout(LayoutKind.Sequential, Size = 0x2c), NativeCppClass]
internal struct NativeRecord44A
{
}

[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 12)]
internal struct NativeRecord12
{
}

[StructLayout(LayoutKind.Sequential, Size = 20), NativeCppClass]
internal struct NativeRecord20B
{
}

[StructLayout(LayoutKind.Sequential, Size = 28), NativeCppClass]
internal struct NativeRecord28
{
}

[StructLayout(LayoutKind.Sequential, Size = 36), NativeCppClass]
internal struct NativeRecord36B
{
}

[StructLayout(LayoutKind.Sequential, Size = 44), NativeCppClass]
internal struct NativeRecord44B
{
}
