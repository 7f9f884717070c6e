using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using Host;
using ShippingLogic.TranssmartV2;
using TranssmartServer;
using Wms.RemotingObjects.Printing;
using Wms.RemotingObjects.ShippingLayers;

namespace BackEnd.Tests
{
    /// <summary>
    /// The platform stand-in started in process on a free loopback port, and shippers built as the
    /// host stand-in builds them, on a copy of its settings pointing at that port.
    /// </summary>
    internal static class Platform
    {
        public static readonly string Root = FindRoot();
        private static readonly Lazy<string> Url = new Lazy<string>(() => Start(null));

        public static string Sample => File.ReadAllText(Path.Combine(Root, "stubs", "Host", "shipment.json"));

        /// <summary>Starts another platform stand-in, on the given account file, and gives its URL.</summary>
        public static string Start(string accountFile)
        {
            var server = new PlatformServer(accountFile);
            server.Start(FreePort());
            return server.BaseUrl.TrimEnd('/');
        }

        public static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        /// <summary>A new shipper on a fresh settings file; each extra line "NAME=VALUE" overrides a setting.</summary>
        public static Shipper NewShipper(FilePrintQueue queue = null, params string[] settings) =>
            Initialize(new Shipper(queue ?? NewQueue(), new LicenseOptions()), NewSettingsFile(Url.Value, settings));

        public static Shipper NewShipperAt(string url) =>
            Initialize(new Shipper(NewQueue(), new LicenseOptions()), NewSettingsFile(url));

        /// <summary>A copy of the host stand-in's settings file pointing at the given platform URL.</summary>
        public static string NewSettingsFile(string url = null, params string[] settings)
        {
            var file = Path.GetTempFileName();
            File.WriteAllLines(file, File.ReadAllLines(Path.Combine(Root, "stubs", "Host", "settings.txt"))
                .Select(l => l.StartsWith("TranssmartV2WebserviceUrl=") ? "TranssmartV2WebserviceUrl=" + (url ?? Url.Value) : l)
                .Concat(settings));
            return file;
        }

        public static Shipper Initialize(Shipper shipper, string settingsFile)
        {
            shipper.Initialize(new ShipperInitInfo(settingsFile));
            return shipper;
        }

        public static FilePrintQueue NewQueue() =>
            new FilePrintQueue(Path.Combine(Path.GetTempPath(), "backend-prints-" + Guid.NewGuid().ToString("N")));

        private static string FindRoot()
        {
            var directory = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
            while (!File.Exists(Path.Combine(directory.FullName, "BackEnd.sln"))) directory = directory.Parent;
            return directory.FullName;
        }
    }
}
