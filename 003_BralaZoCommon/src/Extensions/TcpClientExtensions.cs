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
        // No match gives Unknown; several matches make SingleOrDefault throw.
        return IPGlobalProperties.GetIPGlobalProperties().GetActiveTcpConnections().SingleOrDefault(x => x.LocalEndPoint.Equals(tcpClient.Client.LocalEndPoint))?.State ?? TcpState.Unknown;
    }
}
