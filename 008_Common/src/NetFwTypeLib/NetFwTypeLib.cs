/*
 * Declares the COM interfaces and enums used to query and switch the Windows Firewall through its
 * manager object. A caller starts at INetFwMgr and reads LocalPolicy to get an INetFwPolicy, then
 * reads CurrentProfile to get an INetFwProfile whose FirewallEnabled reads or sets whether the
 * firewall is on. IsPortAllowed skips that chain and asks the manager directly, using the two
 * enums for protocol and IP version.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace NetFwTypeLib;

[ComImport]
[Guid("174A0DDA-E9F9-449D-993B-21AB667CA456")]
[TypeIdentifier]
public interface INetFwProfile
{
    [DispId(2)]
    bool FirewallEnabled{[DispId(2),MethodImpl(MethodImplOptions.InternalCall)]get; [param: In]
        [DispId(2), MethodImpl(MethodImplOptions.InternalCall)]set;}

}
[ComImport]
[Guid("D46D2478-9AC9-4008-9DC7-5563CE5536CC")]
[TypeIdentifier]
public interface INetFwPolicy
{
    [DispId(1)]
    INetFwProfile CurrentProfile
    {
        [return: MarshalAs(UnmanagedType.Interface)]
        [DispId(1)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        get;
    }

}
[ComImport]
[Guid("F7898AF5-CAC4-4632-A2EC-DA06E5111AF2")]
[TypeIdentifier]
public interface INetFwMgr
{
    [DispId(1)]
    INetFwPolicy LocalPolicy
    {
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1)]
        [return: MarshalAs(UnmanagedType.Interface)]
        get;
    }

    /// <summary>
    /// The allowed and restricted results come back as VARIANTs marshalled into boxed objects, so
    /// callers must unbox them.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall)]
    [DispId(4)]
    void IsPortAllowed([In][MarshalAs(UnmanagedType.BStr)] string imageFileName,[In] NET_FW_IP_VERSION_ IpVersion, [In] int portNumber, [In][MarshalAs(UnmanagedType.BStr)] string localAddress, [In] NET_FW_IP_PROTOCOL_ ipProtocol, [MarshalAs(UnmanagedType.Struct)] out object allowed,[MarshalAs(UnmanagedType.Struct)] out object restricted);
}
[TypeIdentifier("58fbcf7c-e7a9-467c-80b3-fc65e8fcca08", "NetFwTypeLib.NET_FW_IP_PROTOCOL_")]
public enum NET_FW_IP_PROTOCOL_
{
    /// <summary>
    /// 6 and 17 are the standard IP protocol numbers for TCP and UDP.
    /// </summary>
    NET_FW_IP_PROTOCOL_TCP = 6,
    NET_FW_IP_PROTOCOL_UDP = 17,
    NET_FW_IP_PROTOCOL_ANY = 256
}
[TypeIdentifier("58fbcf7c-e7a9-467c-80b3-fc65e8fcca08", "NetFwTypeLib.NET_FW_IP_VERSION_")]
public enum NET_FW_IP_VERSION_
{
    /// <summary>
    /// Values run 0 to 3 in declaration order, so reordering changes what the firewall receives.
    /// </summary>
    NET_FW_IP_VERSION_V4,
    NET_FW_IP_VERSION_V6,
    NET_FW_IP_VERSION_ANY,
    NET_FW_IP_VERSION_MAX
}
