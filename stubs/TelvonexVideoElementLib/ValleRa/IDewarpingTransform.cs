// Stand-in for the dewarping transform that the video element's COM component hands out (ValleRa
// interop, not part of this commit): the members the program calls. The engine's own embedded copy
// (002 ValleRa.cs) is local to that assembly, so the program cannot see it.
using System.Runtime.InteropServices;

namespace ValleRa
{
    [ComImport]
    [Guid("C15B411B-AC23-46B7-B319-093CB3E158A9")]
    public interface IDewarpingTransform
    {
        int ViewType { get; set; }

        bool Bypass { get; set; }

        double Pan { get; set; }

        double Tilt { get; set; }

        double FieldOfView { get; set; }

        double EffectLevel { get; set; }

        /// <summary>
        /// The transform that the mesh-warped view applies.
        /// </summary>
        IDewarpingTransform MeshWarpedTransform { get; }

        void SetPTZPosition(double pan, double tilt, double fieldOfView, bool animate);
    }
}
