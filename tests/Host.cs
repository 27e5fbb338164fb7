using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using StandIn;
using Xunit;

// The host and its driver are one device: the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Transfers.Tests
{
    /// <summary>
    /// A fresh device for each test, with what it showed written to Shown.
    /// </summary>
    public abstract class HostTest : IDisposable
    {
        protected readonly StringWriter Shown = new StringWriter();

        protected HostTest()
        {
            Device.Reset();
            Device.Out = Shown;
        }

        public void Dispose()
        {
            Device.WaitIdle();
            Device.Out = Console.Out;
        }

        protected static string FreeUrl()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return $"http://localhost:{port}/";
        }
    }
}
