/*
 * Turns host names into DnsEndPoint objects that share one port, rejecting a null or empty host
 * list.
 */
using System.Net;
using System.Net.Sockets;

namespace Helper.Static.Common.Network;

public static class EndPointHelpers
{
    public static IEnumerable<EndPoint> CreaEndPointsFromHostList(IEnumerable<string> listOfHost, int port)
    {
        if (listOfHost == null) throw new ArgumentNullException(nameof(listOfHost));

        // Materializing once lets the emptiness check and the projection share one enumeration; an
        // input that is already an array is used as it is.
        var enumerable = listOfHost as string[] ?? listOfHost.ToArray();
        if (!enumerable.Any()) throw new ArgumentException("Не передано данных о хостах для преобразования");
        // Each endpoint is a network endpoint built from the host name and port.
        return enumerable
            .Select(host => new DnsEndPoint(host, port))
            .Cast<EndPoint>()
            .ToList();
    }
}
