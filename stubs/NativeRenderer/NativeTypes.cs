// Stand-in for the native types of the DirectShow renderer that 003's bridge holds pointers to.
// They are opaque here as in the bridge: the stand-in keeps each object's state in NativeModule,
// keyed by the address it handed out.

public struct DirectShowGraphManager
{
}

public struct DirectShowCommunicationProxy
{
}

public struct DewarpPtzControlProxy
{
}

public struct RedactionControlProxy
{
}

public struct RenderSurfaceHandler
{
}

public struct RenderWindowHandler
{
}

public struct D3DInformationProvider
{
}

public struct HWND__
{
}

public struct HBITMAP__
{
}
