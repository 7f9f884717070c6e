// Stand-in for the shipping platform's REST API: serves on 127.0.0.1 the calls that the client
// library (TranssmartV2.Api.ApiClient) makes, computed from the requests and from account.json.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace TranssmartServer
{
    public class PlatformServer : IDisposable
    {
        private static readonly string[] ListSettings =
            { "carriers", "serviceLevelTimes", "serviceLevelOthers", "incoterms", "costCenters", "bookingProfiles", "packages", "defaultSettings" };

        private readonly JObject _account;
        private readonly HttpListener _listener = new HttpListener();
        private readonly HashSet<string> _tokens = new HashSet<string>();
        private readonly List<Booking> _bookings = new List<Booking>();
        private readonly object _lock = new object();
        private int _nextAwb;
        private Thread _thread;

        public PlatformServer(string accountFile = null)
        {
            _account = JObject.Parse(File.ReadAllText(accountFile ?? Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "account.json")));
        }

        public string BaseUrl { get; private set; }

        public void Start(int port)
        {
            // Plain HTTP on the loopback interface, unlike the platform's public API, which is
            // served over HTTPS.
            BaseUrl = $"http://127.0.0.1:{port}/";
            _listener.Prefixes.Add(BaseUrl);
            _listener.Start();
            _thread = new Thread(Listen) { IsBackground = true };
            _thread.Start();
        }

        public void Stop()
        {
            if (_listener.IsListening) _listener.Stop();
        }

        public void Dispose()
        {
            Stop();
            _listener.Close();
        }

        public static void Main(string[] args)
        {
            var port = args.Length > 0 ? int.Parse(args[0]) : 8099;
            var server = new PlatformServer(args.Length > 1 ? args[1] : null);
            server.Start(port);
            Console.WriteLine($"Platform stand-in listening on {server.BaseUrl}");
            Thread.Sleep(Timeout.Infinite);
        }

        private void Listen()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = _listener.GetContext();
                }
                catch (Exception) when (!_listener.IsListening)
                {
                    return;
                }
                catch (HttpListenerException)
                {
                    continue;
                }
                ThreadPool.QueueUserWorkItem(_ => Answer(context));
            }
        }

        private void Answer(HttpListenerContext context)
        {
            Reply reply;
            try
            {
                string body;
                using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8)) body = reader.ReadToEnd();
                lock (_lock) reply = Route(context.Request, body);
            }
            catch (JsonException e)
            {
                reply = new Reply(400, new JObject { ["message"] = e.Message });
            }
            catch (Exception e)
            {
                reply = new Reply(500, new JObject { ["message"] = e.Message });
            }

            var bytes = Encoding.UTF8.GetBytes(reply.Body?.ToString(Formatting.None) ?? string.Empty);
            context.Response.StatusCode = reply.Status;
            context.Response.ContentType = "application/json";
            context.Response.ContentLength64 = bytes.Length;
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }

        private Reply Route(HttpListenerRequest request, string body)
        {
            var path = request.RawUrl.Split('?')[0].Trim('/').Split('/').Select(Uri.UnescapeDataString).ToArray();
            var method = request.HttpMethod;

            if (path.Length == 1 && path[0] == "login" && method == "GET") return Login(request.Headers["Authorization"]);

            var authorization = request.Headers["Authorization"] ?? string.Empty;
            if (!authorization.StartsWith("Bearer ") || !_tokens.Contains(authorization.Substring(7).Trim()))
                return new Reply(401, new JObject { ["message"] = "A valid bearer token is required." });

            if (path.Length < 3 || path[0] != "v2" || path[2] != (string)_account["account"]) return NotFound("Unknown resource or account.");

            switch (path[1])
            {
                case "accounts" when path.Length == 5 && path[3] == "listsettings" && method == "GET":
                    return ListSetting(path[4]);
                case "addresses" when path.Length == 3 && method == "GET":
                    return new Reply(200, new JObject { ["content"] = _account["dispatchLocations"] });
                case "addresses" when path.Length == 4 && method == "GET":
                    var location = _account["dispatchLocations"].FirstOrDefault(l => (string)l["id"] == path[3]);
                    return location == null ? NotFound($"No dispatch location {path[3]}.") : new Reply(200, location);
                case "shipments" when path.Length == 4 && path[3] == "BOOK" && method == "POST":
                    return Book(JArray.Parse(body));
                case "shipments" when path.Length == 4 && method == "GET":
                    var booking = Find(path[3]);
                    return booking == null ? NotFound($"No shipment {path[3]}.") : new Reply(200, booking.Shipment);
                case "shipments" when path.Length == 3 && method == "GET":
                    return History(request.QueryString["page"], request.QueryString["size"]);
                case "shipments" when path.Length == 3 && method == "DELETE":
                    return Cancel(request.QueryString["reference"]);
                case "prints" when path.Length == 4 && method == "GET":
                    return Prints(path[3]);
                case "rates" when path.Length == 3 && method == "POST":
                    return new Reply(200, new JArray(JArray.Parse(body).Select(Rate)));
            }

            return NotFound("Unknown resource.");
        }

        private Reply Login(string authorization)
        {
            var expected = Convert.ToBase64String(Encoding.UTF8.GetBytes($"{_account["user"]}:{_account["password"]}"));
            if (authorization != "Basic " + expected)
                return new Reply(401, new JObject { ["message"] = "Wrong user name or password." });

            var token = Guid.NewGuid().ToString("N");
            _tokens.Add(token);
            return new Reply(200, new JObject { ["token"] = token });
        }

        private Reply ListSetting(string name)
        {
            if (!ListSettings.Contains(name)) return NotFound($"No list {name}.");

            var items = _account[name] is JArray list ? list : new JArray(_account[name]);
            return new Reply(200, new JArray(items.Select((item, i) => new JObject
            {
                ["nr"] = i + 1,
                ["value"] = item.ToString(Formatting.None)
            })));
        }

        private Reply Book(JArray shipments)
        {
            var details = new JArray();
            foreach (JObject shipment in shipments)
            {
                var errors = Validate(shipment);
                if (errors.Count > 0)
                    details.Add(new JObject
                    {
                        ["reference"] = (string)shipment["reference"],
                        ["errorTitle"] = "Validation failed",
                        ["errorDescription"] = $"Shipment {(string)shipment["reference"]} was not booked.",
                        ["validationErrors"] = errors
                    });
            }
            if (details.Count > 0) return new Reply(400, new JObject { ["details"] = details });

            return new Reply(200, new JArray(shipments.Cast<JObject>().Select(Keep)));
        }

        private JArray Validate(JObject shipment)
        {
            var errors = new JArray();
            void Add(string field, string message) => errors.Add(new JObject { ["field"] = field, ["message"] = message });

            var receiver = (shipment["addresses"] as JArray)?.FirstOrDefault(a => (string)a["type"] == "RECV");
            if (string.IsNullOrWhiteSpace((string)receiver?["zipCode"])) Add("addresses[RECV].zipCode", "The receiver's zip code is required.");
            if (string.IsNullOrWhiteSpace((string)receiver?["country"])) Add("addresses[RECV].country", "The receiver's country is required.");
            if (!((shipment["packages"] as JArray)?.Count > 0)) Add("packages", "At least one package is required.");
            if (Carrier((string)shipment["carrier"]) == null) Add("carrier", $"Unknown carrier '{shipment["carrier"]}'.");
            return errors;
        }

        /// <summary>Books a valid shipment: an AWB per package, a price from the tariff; kept for later calls.</summary>
        private JObject Keep(JObject request)
        {
            var carrier = Carrier((string)request["carrier"]);
            var reference = (string)request["reference"];
            if (string.IsNullOrWhiteSpace(reference)) reference = "REF" + (++_nextAwb).ToString("D8");
            var packages = (JArray)request["packages"];
            var awbs = packages.Select(_ => $"{carrier["code"]}{DateTime.UtcNow:yyMMdd}{++_nextAwb:D6}").ToList();
            var weight = Weight(packages);
            var price = Price(carrier, (string)request["serviceLevelTime"], weight);
            var currency = (string)carrier["tariff"]["currency"];
            var trackingUrl = $"{BaseUrl}track/{awbs[0]}";

            var shipment = (JObject)request.DeepClone();
            shipment["reference"] = reference;
            shipment["price"] = price;
            shipment["salesPrice"] = price;
            shipment["currency"] = currency;
            shipment["calculatedWeight"] = weight;
            shipment["airWayBillNumber"] = awbs[0];
            shipment["trackingAndTraceUrl"] = trackingUrl;
            shipment["shipmentStatusCode"] = "BOOK";
            shipment["creationDate"] = DateTime.UtcNow;
            _bookings.RemoveAll(b => b.Reference == reference);
            _bookings.Add(new Booking { Reference = reference, Shipment = shipment, Carrier = carrier, Awbs = awbs });

            return new JObject
            {
                ["awb"] = awbs[0],
                ["price"] = price,
                ["service"] = request["service"],
                ["carrier"] = carrier["code"],
                ["weight"] = weight,
                ["pieces"] = packages.Count,
                ["currency"] = currency,
                ["reference"] = reference,
                ["incoTerms"] = request["incoterms"],
                ["trackingUrl"] = trackingUrl,
                ["pickupDate"] = request["pickupDate"] ?? DateTime.UtcNow.ToString("yyyy-MM-dd"),
                ["executingCarrier"] = carrier["code"],
                ["serviceLevelTime"] = request["serviceLevelTime"],
                ["packages"] = new JArray(packages.Select((p, i) => new JObject
                {
                    ["lineNo"] = p["lineNo"],
                    ["awb"] = awbs[i],
                    ["sequence"] = (i + 1).ToString(),
                    ["shipmentLineId"] = p["shipmentLineId"]
                })),
                ["shipmentStatus"] = new JObject { ["statusCode"] = "BOOK" }
            };
        }

        private Reply History(string page, string size)
        {
            var pageNumber = int.TryParse(page, out var p) ? p : 0;
            var pageSize = int.TryParse(size, out var s) && s > 0 ? s : 20;
            return new Reply(200, new JObject
            {
                ["content"] = new JArray(_bookings.Skip(pageNumber * pageSize).Take(pageSize).Select(b => b.Shipment)),
                ["page"] = pageNumber,
                ["size"] = pageSize,
                ["totalElements"] = _bookings.Count
            });
        }

        private Reply Cancel(string reference)
        {
            var booking = Find(reference);
            if (booking == null || booking.Cancelled) return NotFound($"No booked shipment {reference} to cancel.");

            booking.Cancelled = true;
            booking.Shipment["shipmentStatusCode"] = "DELE";
            return new Reply(200, new JObject { ["reference"] = reference, ["status"] = "DELE" });
        }

        private Reply Prints(string reference)
        {
            var booking = Find(reference);
            if (booking == null || booking.Cancelled) return NotFound($"No booked shipment {reference} to print.");

            var shipment = booking.Shipment;
            var format = (string)booking.Carrier["labelFormat"];
            var receiver = ((JArray)shipment["addresses"]).First(a => (string)a["type"] == "RECV");
            var packages = (JArray)shipment["packages"];
            var packageDocs = packages.Select((p, i) => new JObject
            {
                ["lineNo"] = p["lineNo"],
                ["data"] = Label(format, receiver, booking.Awbs[i], reference, i + 1, packages.Count),
                ["docType"] = "LABEL",
                ["fileFormat"] = format,
                ["encodingFormat"] = "RAW",
                ["shipmentLineId"] = p["shipmentLineId"],
                ["airwaybillNumber"] = booking.Awbs[i]
            });

            var noteLines = packages.SelectMany(p => (p["deliveryNoteInfo"]?["deliveryNoteLines"] as JArray) ?? new JArray()).ToList();
            var shipmentDocs = new JArray();
            if (noteLines.Count > 0)
            {
                var lines = new List<string> { $"Delivery note for shipment {reference}", $"To: {receiver["name"]}, {receiver["city"]} {receiver["country"]}", "" };
                lines.AddRange(noteLines.Select(l => $"{l["articleId"]}  {l["description"]}  qty {l["quantity"]}  {l["serialNumber"]}".TrimEnd()));
                shipmentDocs.Add(new JObject
                {
                    ["data"] = Pdf(lines),
                    ["docType"] = "DELIVERYNOTE",
                    ["fileFormat"] = "PDF",
                    ["encodingFormat"] = "RAW",
                    ["templateId"] = shipment["mailType"]?.ToString()
                });
            }

            return new Reply(200, new JArray(new JObject
            {
                ["reference"] = reference,
                ["airwaybillNumber"] = booking.Awbs[0],
                ["packageDocs"] = new JArray(packageDocs),
                ["shipmentDocs"] = shipmentDocs
            }));
        }

        /// <summary>One rate per service level of the request's carrier, priced from its tariff.</summary>
        private JObject Rate(JToken request)
        {
            var details = (JObject)request.DeepClone();
            var carrier = Carrier((string)request["carrier"]);
            if (carrier == null)
            {
                details["errors"] = new JObject { ["code"] = "CARRIER", ["message"] = $"Unknown carrier '{request["carrier"]}'.", ["timestamp"] = DateTime.UtcNow };
                return new JObject { ["shipmentDetails"] = details, ["rates"] = new JArray() };
            }

            var weight = Weight(request["packages"] as JArray ?? new JArray());
            return new JObject
            {
                ["shipmentDetails"] = details,
                ["rates"] = new JArray(carrier["serviceLevels"].Select(level =>
                {
                    var price = Price(carrier, (string)level["code"], weight);
                    return new JObject
                    {
                        ["price"] = price,
                        ["salesPrice"] = price,
                        ["currency"] = carrier["tariff"]["currency"],
                        ["salesCurrency"] = carrier["tariff"]["currency"],
                        ["carrier"] = carrier["code"],
                        ["carrierDescription"] = carrier["name"],
                        ["executingCarrier"] = carrier["code"],
                        ["weight"] = weight,
                        ["weightUom"] = "KG",
                        ["serviceLevelTime"] = level["code"],
                        ["serviceLevelTimeDescription"] = level["description"],
                        ["description"] = $"{carrier["name"]} {level["description"]}"
                    };
                }))
            };
        }

        private JToken Carrier(string code) => _account["carriers"].FirstOrDefault(c => (string)c["code"] == code);

        private Booking Find(string reference) => _bookings.FirstOrDefault(b => b.Reference == reference);

        private static decimal Weight(JArray packages) =>
            packages.Sum(p => ((decimal?)p["measurements"]?["weight"] ?? 0m) * Math.Max(1, (int?)p["quantity"] ?? 1));

        private static decimal Price(JToken carrier, string serviceLevel, decimal weight)
        {
            var tariff = carrier["tariff"];
            var surcharge = (decimal?)carrier["serviceLevels"].FirstOrDefault(l => (string)l["code"] == serviceLevel)?["surcharge"] ?? 0m;
            return Math.Round((decimal)tariff["basePrice"] + surcharge + (decimal)tariff["pricePerKg"] * weight, 2);
        }

        private static Reply NotFound(string message) => new Reply(404, new JObject { ["message"] = message });

        private static byte[] Label(string format, JToken receiver, string awb, string reference, int number, int count)
        {
            var lines = new[]
            {
                $"{receiver["name"]}",
                $"{receiver["addressLine1"]} {receiver["houseNo"]}".Trim(),
                $"{receiver["zipCode"]} {receiver["city"]} {receiver["country"]}",
                $"AWB {awb}",
                $"Ref {reference}  package {number} of {count}"
            };
            if (format == "PDF") return Pdf(lines);

            var zpl = new StringBuilder("^XA\n");
            for (var i = 0; i < lines.Length; i++) zpl.Append($"^FO40,{40 + i * 40}^A0N,30,30^FD{lines[i]}^FS\n");
            zpl.Append($"^FO40,260^BY2^BCN,100,Y,N,N^FD{awb}^FS\n^XZ\n");
            return Encoding.ASCII.GetBytes(zpl.ToString());
        }

        /// <summary>A one-page PDF with the lines in Helvetica.</summary>
        private static byte[] Pdf(IEnumerable<string> lines)
        {
            var text = new StringBuilder("BT /F1 11 Tf 40 800 Td 16 TL\n");
            foreach (var line in lines)
                text.Append('(').Append(line.Replace("\\", "\\\\").Replace("(", "\\(").Replace(")", "\\)")).Append(") Tj T*\n");
            text.Append("ET");

            var objects = new[]
            {
                "<< /Type /Catalog /Pages 2 0 R >>",
                "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 595 842] /Resources << /Font << /F1 5 0 R >> >> /Contents 4 0 R >>",
                $"<< /Length {text.Length} >>\nstream\n{text}\nendstream",
                "<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica >>"
            };
            var pdf = new StringBuilder("%PDF-1.4\n");
            var offsets = new List<int>();
            for (var i = 0; i < objects.Length; i++)
            {
                offsets.Add(pdf.Length);
                pdf.Append($"{i + 1} 0 obj\n{objects[i]}\nendobj\n");
            }
            var xref = pdf.Length;
            pdf.Append($"xref\n0 {objects.Length + 1}\n0000000000 65535 f \n");
            foreach (var offset in offsets) pdf.Append(offset.ToString("D10", CultureInfo.InvariantCulture)).Append(" 00000 n \n");
            pdf.Append($"trailer\n<< /Size {objects.Length + 1} /Root 1 0 R >>\nstartxref\n{xref}\n%%EOF\n");
            return Encoding.ASCII.GetBytes(pdf.ToString());
        }

        private class Booking
        {
            public string Reference;
            public JObject Shipment;
            public JToken Carrier;
            public List<string> Awbs;
            public bool Cancelled;
        }

        private class Reply
        {
            public Reply(int status, JToken body)
            {
                Status = status;
                Body = body;
            }

            public int Status { get; }
            public JToken Body { get; }
        }
    }
}
