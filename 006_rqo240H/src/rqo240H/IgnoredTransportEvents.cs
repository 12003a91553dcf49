/*
 * Transport event sink whose status and server-certificate callbacks both do nothing.
 */
namespace rqo240H
{
internal sealed class IgnoredTransportEvents : TransportEvents
{
public void OnStatus(string text) {
}
public void OnServerCertificate(byte[] data, string first, string second, string third, bool[] flags) {
}
public IgnoredTransportEvents() {
}
}
}
