// Stand-in for the warehouse host program: it creates the plug-in's Shipper as a host does, keeps
// it for the whole run, and drives it with commands read line by line from standard input.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using Newtonsoft.Json.Linq;
using ShippingLogic.TranssmartV2;
using Wms.RemotingObjects.DataFlow;
using Wms.RemotingObjects.DocumentQueue;
using Wms.RemotingObjects.MetaData;
using Wms.RemotingObjects.Printing;
using Wms.RemotingObjects.Settings.MetaData;
using Wms.RemotingObjects.ShippingLayers;
using Wms.RemotingObjects.ShippingLayers.Abstract;
using TranCon.Printing.Interface;
using Shipment = ShippingLogic.TranssmartV2.Shipment;

namespace Host
{
    /// <summary>The host's print queue: each job's document and its label and attributes go to files.</summary>
    public class FilePrintQueue : IAddPrintJob
    {
        private readonly string _folder;

        public FilePrintQueue(string folder)
        {
            _folder = folder;
            Directory.CreateDirectory(folder);
        }

        public List<string> Files { get; } = new List<string>();

        public int Count => Files.Count;

        public void AddPrintJob(AddPrintJob printJob)
        {
            var number = Files.Count + 1;
            var reference = printJob.Attributes != null && printJob.Attributes.TryGetValue("ShipmentReference", out var r) ? r : "";
            var name = Path.Combine(_folder, $"{DateTime.Now:HHmmss}-{number:D3}-{printJob.JobType}-{reference}");
            var extension = printJob.DocumentType == DocumentTypeEnum.Pdf ? ".pdf" : ".zpl";
            File.WriteAllBytes(name + extension, printJob.DocumentSource.GetData());
            File.WriteAllLines(name + ".txt", new[] { "Label=" + printJob.Label, "JobType=" + printJob.JobType, "DocumentType=" + printJob.DocumentType }
                .Concat(printJob.Attributes?.Select(a => $"{a.Key}={a.Value}") ?? Enumerable.Empty<string>()));
            Files.Add(name + extension);
        }
    }

    public static class Program
    {
        public static void Main(string[] args)
        {
            var settingsFile = args.Length > 0 ? args[0] : Path.Combine("stubs", "Host", "settings.txt");
            var queue = new FilePrintQueue(Path.GetFullPath("prints"));
            var shipper = new Shipper(queue, new LicenseOptions { PdfPrintNetCompany = "", PdfPrintNetLicenseKey = "" });
            shipper.Initialize(new ShipperInitInfo(Path.GetFullPath(settingsFile)));
            Console.WriteLine($"Host stand-in: {shipper.Name} loaded with {settingsFile}. Commands: info, settings, set NAME VALUE, services, rates FILE, book FILE, void REF, clear-cache, quit");

            string line;
            while ((line = Console.ReadLine()) != null)
            {
                var parts = line.Trim().Split(new[] { ' ' }, 2);
                if (parts[0].Length == 0) continue;
                var argument = parts.Length > 1 ? parts[1].Trim() : string.Empty;
                Console.WriteLine("> " + line.Trim());
                if (parts[0] == "quit") break;
                try
                {
                    Run(shipper, queue, parts[0], argument);
                }
                catch (Exception e)
                {
                    Console.WriteLine($"error: {e.GetBaseException().Message}");
                }
            }
        }

        private static void Run(Shipper shipper, FilePrintQueue queue, string command, string argument)
        {
            switch (command)
            {
                case "info":
                    Console.WriteLine($"Name: {shipper.Name}\nDescription: {shipper.Description}\nUniqueId: {shipper.UniqueId}");
                    Console.WriteLine($"Logo48: {shipper.Logo48.Width}x{shipper.Logo48.Height}\nLogo64: {shipper.Logo64.Width}x{shipper.Logo64.Height}");
                    Console.WriteLine($"SupportsRates: {shipper.SupportsRates}\nDimensionMandatory: {shipper.DimensionMandatory}\nColli codes: {shipper.ColliSpecificationCodes.Length}");
                    break;
                case "settings":
                    var settings = shipper.GetSettingsDirect();
                    foreach (var field in settings.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
                    {
                        var password = field.GetCustomAttribute<RendererAttribute>()?.RenderingType == RenderingTypes.Password;
                        Console.WriteLine($"{field.Name} = {(password ? "********" : field.GetValue(settings))}");
                        var validValues = field.GetCustomAttribute<ValidValuesAttribute>();
                        if (validValues == null) continue;
                        var values = settings.GetValidValues(validValues.Name);
                        Console.WriteLine(values == null ? "    (no valid values)" : string.Join("\n", values.Keys.Cast<object>().OrderBy(k => k.ToString())
                            .Select(k => $"    {validValues.Name}: {k} = {values[k]}")));
                    }
                    Console.WriteLine($"DefaultSettings.Language = {shipper.DefaultSettings?.Language}");
                    break;
                case "set":
                    var nameAndValue = argument.Split(new[] { ' ' }, 2);
                    var setting = shipper.Settings.GetType().GetField(nameAndValue[0]) ?? throw new ArgumentException($"No setting {nameAndValue[0]}.");
                    setting.SetValue(shipper.Settings, Convert.ChangeType(nameAndValue.Length > 1 ? nameAndValue[1] : "", setting.FieldType));
                    shipper.OnSaveSettings();
                    Console.WriteLine($"{setting.Name} = {setting.GetValue(shipper.Settings)} (saved)");
                    break;
                case "services":
                    var count = shipper.GetServiceLevels(out var services);
                    Console.WriteLine($"{count} services");
                    foreach (var service in services.Cast<Service>())
                        Console.WriteLine($"  {service.Name}: {service.Description} | carrier {service.CarrierCode}, service level {service.ServiceLevelCode}, other {service.ServiceLevelOther}, cost center {service.CostCenter}, incoterms {service.IncoTerms}, mail type {service.MailType}");
                    break;
                case "rates":
                    var rated = NewShipment(shipper, File.ReadAllText(argument));
                    Console.WriteLine($"Shipment {rated.Reference}");
                    foreach (var service in rated.GetPossibleServices())
                        Console.WriteLine($"  {service.Name}: {service.Description} | {(service.TotalCharge == null ? "no charge" : $"{service.TotalCharge} ({service.TotalCharge.Description})")}");
                    break;
                case "book":
                    Book(shipper, queue, argument);
                    break;
                case "void":
                    var voided = shipper.VoidShipmentPackages(new string[0], Encoding.ASCII.GetBytes(argument), out var errors);
                    Console.WriteLine($"Voided: {voided}{(string.IsNullOrEmpty(errors) ? "" : "\nErrors: " + errors)}");
                    break;
                case "clear-cache":
                    shipper.ClearCache();
                    Console.WriteLine("Cache cleared");
                    break;
                default:
                    Console.WriteLine($"Unknown command {command}");
                    break;
            }
        }

        private static void Book(Shipper shipper, FilePrintQueue queue, string file)
        {
            var shipment = NewShipment(shipper, File.ReadAllText(file));
            var jobsBefore = queue.Count;
            var result = shipment.Process(new DataFlowObject<ProcessShipmentArgs>());
            if (!result.Success)
            {
                Console.WriteLine("Booking failed:");
                foreach (var error in result.Errors)
                    Console.WriteLine($"  {error.Message}{(string.IsNullOrEmpty(error.Details) ? "" : "\n    " + error.Details.Replace("\r\n", "\n    "))}");
                return;
            }

            Console.WriteLine($"Booked: reference {shipment.Reference}, custom data {Encoding.ASCII.GetString(shipment.CustomData)}");
            Console.WriteLine($"Service: {shipment.Service.Name} ({shipment.Service.Id})");
            Console.WriteLine($"TotalCharge: {shipment.TotalCharge} (value {shipment.TotalCharge.Value})\nTotalCashAmount: {shipment.TotalCashAmount}");
            foreach (var package in shipment.Packages)
                Console.WriteLine($"  package {package.OuterReference}: YourReference {package.YourReference}, TrackingUrl {package.TrackingUrl}, label {package.Label?.Length ?? 0} bytes");
            foreach (var document in shipment.Documents)
                Console.WriteLine($"  document {document.DocumentType}, {document.Document.Length} bytes");

            foreach (var printed in queue.Files.Skip(jobsBefore))
                Console.WriteLine($"  printed {printed} ({new FileInfo(printed).Length} bytes)");
        }

        /// <summary>NewShipment filled from a JSON file: its fields, packages made with NewPackage, and
        /// the service named in "service" among the shipper's service levels.</summary>
        public static Shipment NewShipment(Shipper shipper, string json)
        {
            var data = JObject.Parse(json);
            var shipment = (Shipment)shipper.NewShipment();
            var packages = data["packages"] as JArray ?? new JArray();
            var serviceName = (string)data["service"];
            data.Remove("packages");
            data.Remove("service");
            Newtonsoft.Json.JsonConvert.PopulateObject(data.ToString(), shipment);
            foreach (var package in packages)
                Newtonsoft.Json.JsonConvert.PopulateObject(package.ToString(), shipment.NewPackage());
            if (!string.IsNullOrEmpty(serviceName))
            {
                shipper.GetServiceLevels(out var services);
                shipment.Service = services.FirstOrDefault(s => s.Name == serviceName);
            }
            return shipment;
        }
    }
}
