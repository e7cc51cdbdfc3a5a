namespace MediaEngine_Intermediate_DirectShow
{
    /// <summary>
    /// The one video transform a graph is built with.
    /// </summary>
    public enum VideoTransformUsage
    {
        NoTransform = 0,
        Dewarp = 1,
        Stitching = 2,
        Redaction = 3
    }
}
