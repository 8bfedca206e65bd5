// Stands in for the IP-location web service: answers where the asking address is, as an adcode.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

namespace IpLocationStandIn
{
    /// <summary>
    /// A small HTTP server on 127.0.0.1. Each GET is answered from the asking IPv4 address:
    /// {"status":"1","ip":"127.0.0.1","adcode":"330100"} when a range holds it, or
    /// {"status":"0","info":"unknown address"} when none does.
    /// </summary>
    public sealed class IpLocationService : IDisposable
    {
        private readonly List<(uint first, uint last, int adcode)> ranges = new List<(uint, uint, int)>();
        private readonly HttpListener listener = new HttpListener();

        /// <summary>
        /// Each range is two IPv4 addresses, first and last inclusive, and the adcode of the
        /// place.
        /// </summary>
        public IpLocationService(IEnumerable<(string first, string last, int adcode)> ranges)
        {
            foreach (var r in ranges)
            {
                this.ranges.Add((ToUInt(IPAddress.Parse(r.first)), ToUInt(IPAddress.Parse(r.last)), r.adcode));
            }
        }

        /// <summary>
        /// Starts listening on a free port and returns the base URL, e.g. http://127.0.0.1:PORT/.
        /// </summary>
        public string Start()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            var prefix = "http://127.0.0.1:" + port + "/";
            listener.Prefixes.Add(prefix);
            listener.Start();
            Task.Run(Serve);
            return prefix;
        }

        public void Dispose()
        {
            listener.Close();
        }

        private async Task Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = await listener.GetContextAsync();
                }
                catch (Exception)
                {
                    return;
                }
                var address = context.Request.RemoteEndPoint.Address.MapToIPv4();
                var value = ToUInt(address);
                var body = "{\"status\":\"0\",\"info\":\"unknown address\"}";
                foreach (var r in ranges)
                {
                    if (value >= r.first && value <= r.last)
                    {
                        body = "{\"status\":\"1\",\"ip\":\"" + address + "\",\"adcode\":\"" + r.adcode + "\"}";
                        break;
                    }
                }
                var bytes = Encoding.UTF8.GetBytes(body);
                context.Response.ContentType = "application/json";
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                context.Response.Close();
            }
        }

        private static uint ToUInt(IPAddress address)
        {
            var b = address.GetAddressBytes();
            return (uint)(b[0] << 24 | b[1] << 16 | b[2] << 8 | b[3]);
        }
    }
}
