// Stand-in for OpenUDIDBinding and ReachabilityIOSBinding (native iOS plugins, not available here):
// the OpenUDID is stable per data folder; the internet is reachable.
using System.Security.Cryptography;
using System.Text;

public static class OpenUDIDBinding
{
    public static string GetOpenUDID() { return System.Convert.ToHexString(SHA1.HashData(Encoding.ASCII.GetBytes(UnityEngine.SystemInfo.deviceUniqueIdentifier))).ToLowerInvariant(); }
}

public static class ReachabilityIOSBinding
{
    public enum NetworkStatus { NotReachable, ReachableViaWiFi, ReachableViaWWAN }

    public static NetworkStatus reachabilityIOSForInternet() { return NetworkStatus.ReachableViaWiFi; }
}
