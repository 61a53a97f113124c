/*
 * Reads the state of a TcpClient from the system TCP table by local endpoint.
 */
using System.Linq;
using System.Net.NetworkInformation;
using System.Net.Sockets;

namespace BralaZo.Common.Extensions;

public static class TcpClientExtensions
{
    public static TcpState GetState(this TcpClient tcpClient)
    {
        // Matched by both endpoints, as a closed connection from the same local port to another
        // remote one can still be listed; no match gives Unknown.
        return IPGlobalProperties.GetIPGlobalProperties().GetActiveTcpConnections().SingleOrDefault(x => x.LocalEndPoint.Equals(tcpClient.Client.LocalEndPoint) && x.RemoteEndPoint.Equals(tcpClient.Client.RemoteEndPoint))?.State ?? TcpState.Unknown;
    }
}
