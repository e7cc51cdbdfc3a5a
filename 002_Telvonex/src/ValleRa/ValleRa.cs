/*
 * Declares a COM dispatch interface for a dewarping object and an orientation enum, both marked as
 * embedded interop types, so the runtime treats them as equivalent to the same COM types by GUID
 * and name rather than by assembly. Callers read and set lens, orientation and view properties,
 * each reached through its dispatch ID. MapPoint takes an x and y point and returns pan and tilt
 * through out parameters.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;

namespace ValleRa {
       [Guid("C15B411B-AC23-46B7-B319-093CB3E158A9"), TypeIdentifier()]
       [ComImport()]
       public interface IDewarpingTransform {
              /// <summary>
              /// LensProfile is marshalled as a SAFEARRAY of VT_R8 values in both directions, so
              /// managed code sees a double array on get and on set.
              /// </summary>
              [DispId(1)]
              double[] LensProfile {
                     [DispId(1), MethodImpl(MethodImplOptions.InternalCall)]
                     [return: MarshalAs(UnmanagedType.SafeArray, SafeArraySubType=VarEnum.VT_R8)]
                     get;
                     [DispId(1), MethodImpl(MethodImplOptions.InternalCall)]
                     [param: MarshalAs(UnmanagedType.SafeArray, SafeArraySubType=VarEnum.VT_R8), In]
                     set;
              }
              /// <summary>
              /// This property is typed as a plain int, not as the TiltOrientation enum declared
              /// below.
              /// </summary>
              [DispId(2)]
              int TiltOrientation {
                     [DispId(2), MethodImpl(MethodImplOptions.InternalCall)]
                     get;
                     [DispId(2), MethodImpl(MethodImplOptions.InternalCall)]
                     [param: In]
                     set;
              }
              [DispId(6)]
              double Pan {
                     [DispId(6), MethodImpl(MethodImplOptions.InternalCall)]
                     get;
                     [DispId(6), MethodImpl(MethodImplOptions.InternalCall)]
                     [param: In]
                     set;
              }
              [DispId(7)]
              double Tilt {
                     [DispId(7), MethodImpl(MethodImplOptions.InternalCall)]
                     get;
                     [DispId(7), MethodImpl(MethodImplOptions.InternalCall)]
                     [param: In]
                     set;
              }
              [DispId(8)]
              double FieldOfView {
                     [DispId(8), MethodImpl(MethodImplOptions.InternalCall)]
                     get;
                     [DispId(8), MethodImpl(MethodImplOptions.InternalCall)]
                     [param: In]
                     set;
              }
              [DispId(10)]
              double EffectLevel {
                     [DispId(10), MethodImpl(MethodImplOptions.InternalCall)]
                     get;
                     [DispId(10), MethodImpl(MethodImplOptions.InternalCall)]
                     [param: In]
                     set;
              }
              /// <summary>
              /// theX, theY and theFlags are inputs; results come back only through thePan and
              /// theTilt, so callers must supply two out variables.
              /// </summary>
              [DispId(102), MethodImpl(MethodImplOptions.InternalCall)]
              void MapPoint([In] double theX, [In] double theY, out double thePan, out double theTilt, [In] int theFlags);
       }

       /// <summary>
       /// With default numbering, undef is 0, wall 1, ceiling 2 and desk 3.
       /// </summary>
       [TypeIdentifier("A1337948-3929-46A0-AFC1-AC6D0289361D", "ValleRa.TiltOrientation")]
       public enum TiltOrientation {
              undef, wall, ceiling, desk

       }


}
