namespace MediaEngine_Intermediate_DirectShow
{
    /// <summary>
    /// Receives a native graph event: its code and the two parameters that come with it.
    /// </summary>
    public delegate void GraphEventDelegate(int evCode, int param1, int param2);
}
