/*
 * Holds media subtype GUIDs; Rgb32 is the subtype the H.26x decoder setup searches for among
 * output types.
 */
using System;

namespace CameraCompanion.Recordings.Investigation.Private.StreamTranscoding.Private
{
    internal static class MediaSubtypes
    {
        internal static readonly Guid Rgb32 = new Guid("E436EB7E-524F-11CE-9F53-0020AF0BA770");
        internal static readonly Guid VideoInfoHeader2 = new Guid("F72A76A0-EB0A-11D0-ACE4-0000C0CC16BA");
    }
}
