using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Xml.Linq;

namespace FASTER.Tests
{
    /// <summary>
    /// Test helper standing in for the Synovia telematics SOAP service: an HTTP listener on a free
    /// loopback port answering its s0136 operation (engine status of a customer's vehicles, by API
    /// key, optionally narrowed to vehicle IDs). Vehicles are registered under a key by the test; an
    /// unknown key is answered with an error status, a key without matching vehicles with "no data".
    /// </summary>
    public sealed class SynoviaApiStandIn : IDisposable
    {
        private static readonly XNamespace Soap = "http://schemas.xmlsoap.org/soap/envelope/";
        private static readonly XNamespace Tempuri = "http://tempuri.org/";

        private readonly HttpListener _listener = new HttpListener();
        private readonly ConcurrentDictionary<string, List<string>> _vehicles = new ConcurrentDictionary<string, List<string>>();

        public SynoviaApiStandIn()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            string root = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/";
            probe.Stop();
            Url = root + "SynoviaApi.svc";
            _listener.Prefixes.Add(root);
            _listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        public string Url { get; private set; }

        public void AddVehicle(string customerApiKey, string vehicleID)
        {
            _vehicles.GetOrAdd(customerApiKey, k => new List<string>()).Add(vehicleID);
        }

        private void Serve()
        {
            try
            {
                while (true)
                {
                    HttpListenerContext context = _listener.GetContext();
                    string answer;
                    using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
                    {
                        answer = Answer(XDocument.Parse(reader.ReadToEnd()));
                    }
                    byte[] body = Encoding.UTF8.GetBytes(answer);
                    context.Response.ContentType = "text/xml; charset=utf-8";
                    context.Response.ContentLength64 = body.Length;
                    context.Response.OutputStream.Write(body, 0, body.Length);
                    context.Response.Close();
                }
            }
            catch (HttpListenerException) { }
            catch (ObjectDisposedException) { }
        }

        private string Answer(XDocument request)
        {
            XElement call = request.Root.Element(Soap + "Body").Elements().Single();
            if (call.Name != Tempuri + "s0136")
                return Envelope(new XElement(Soap + "Fault", new XElement("faultcode", "s:Client"), new XElement("faultstring", "Operation " + call.Name.LocalName + " is not served")));

            string apiKey = (string)call.Element(Tempuri + "P1");
            string[] vehicleIDs = ((string)call.Element(Tempuri + "P4") ?? string.Empty).Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            List<string> vehicles;
            var result = new XElement("Response");
            if (!_vehicles.TryGetValue(apiKey ?? string.Empty, out vehicles))
            {
                result.Add(new XElement("Status", new XAttribute("Code", 2), new XAttribute("Message", "Invalid customer API key")));
            }
            else
            {
                var matches = vehicles.Where(v => vehicleIDs.Length == 0 || vehicleIDs.Contains(v)).ToList();
                result.Add(new XElement("Status", new XAttribute("Code", matches.Count > 0 ? 0 : 1)));
                result.Add(matches.Select(v => new XElement("EngineStatus", new XAttribute("VehicleID", v))));
            }
            return Envelope(new XElement(Tempuri + "s0136Response", new XElement(Tempuri + "s0136Result", result)));
        }

        private static string Envelope(XElement body)
        {
            return new XElement(Soap + "Envelope", new XAttribute(XNamespace.Xmlns + "s", Soap), new XElement(Soap + "Body", body)).ToString(SaveOptions.DisableFormatting);
        }

        public void Dispose()
        {
            _listener.Close();
        }
    }
}
