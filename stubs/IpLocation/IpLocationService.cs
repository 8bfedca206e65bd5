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
        private HttpListener listener;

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
            if (listener != null)
            {
                throw new InvalidOperationException("already started");
            }

            // A port found free may be taken before the listener binds it, so try a few.
            for (int attempt = 0; ; attempt++)
            {
                var prefix = "http://127.0.0.1:" + GetFreePort() + "/";
                var l = new HttpListener();
                l.Prefixes.Add(prefix);
                try
                {
                    l.Start();
                }
                catch (HttpListenerException)
                {
                    l.Close();
                    if (attempt >= 4)
                    {
                        throw;
                    }
                    continue;
                }
                listener = l;
                Task.Run(() => Serve(l));
                return prefix;
            }
        }

        public void Stop()
        {
            var l = listener;
            listener = null;
            if (l != null)
            {
                try
                {
                    l.Stop();
                    l.Close();
                }
                catch (ObjectDisposedException)
                {
                }
            }
        }

        public void Dispose()
        {
            Stop();
        }

        /// <summary>
        /// The adcode of the range holding the address, or null.
        /// </summary>
        private int? Find(IPAddress address)
        {
            if (address == null)
            {
                return null;
            }
            if (address.IsIPv4MappedToIPv6)
            {
                address = address.MapToIPv4();
            }
            if (address.AddressFamily != AddressFamily.InterNetwork)
            {
                return null;
            }
            var value = ToUInt(address);
            foreach (var r in ranges)
            {
                if (value >= r.first && value <= r.last)
                {
                    return r.adcode;
                }
            }
            return null;
        }

        private async Task Serve(HttpListener l)
        {
            while (l.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = await l.GetContextAsync();
                }
                catch (Exception)
                {
                    // Stopped.
                    return;
                }

                try
                {
                    Answer(context);
                }
                catch (Exception)
                {
                    // The client went away; keep serving.
                }
            }
        }

        private void Answer(HttpListenerContext context)
        {
            var response = context.Response;
            string body;
            if (context.Request.HttpMethod != "GET")
            {
                response.StatusCode = 405;
                body = "{\"status\":\"0\",\"info\":\"method not allowed\"}";
            }
            else
            {
                var address = context.Request.RemoteEndPoint?.Address;
                var adcode = Find(address);
                if (adcode.HasValue)
                {
                    if (address.IsIPv4MappedToIPv6)
                    {
                        address = address.MapToIPv4();
                    }
                    body = "{\"status\":\"1\",\"ip\":\"" + address + "\",\"adcode\":\"" + adcode.Value + "\"}";
                }
                else
                {
                    body = "{\"status\":\"0\",\"info\":\"unknown address\"}";
                }
            }

            var bytes = Encoding.UTF8.GetBytes(body);
            response.ContentType = "application/json; charset=utf-8";
            response.ContentLength64 = bytes.Length;
            response.OutputStream.Write(bytes, 0, bytes.Length);
            response.OutputStream.Close();
        }

        private static int GetFreePort()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        private static uint ToUInt(IPAddress address)
        {
            if (address.AddressFamily != AddressFamily.InterNetwork)
            {
                throw new ArgumentException("not an IPv4 address: " + address);
            }
            var b = address.GetAddressBytes();
            return (uint)b[0] << 24 | (uint)b[1] << 16 | (uint)b[2] << 8 | b[3];
        }
    }
}
