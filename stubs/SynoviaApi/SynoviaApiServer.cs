// Stand-in for the Synovia telematics SOAP service, which the engine-status download
// (DownloadHelper.SynoviaApiDownloaderExecution, through the WCF client SynoviaApiClient over
// basicHttpBinding) calls at the address its caller gives. On 127.0.0.1, under any path (the
// client's endpoint is <root>/SynoviaApi.svc), it answers the SOAP call
//   s0136 (P1 customer API key, P2 vehicle type, P3 fleet IDs, P4 vehicle IDs)  the engine status
//                     of the key's vehicles, narrowed to the comma-separated P4 when given: a Status
//                     (Code 0 with an EngineStatus per vehicle, 1 when none matches, 2 "Invalid
//                     customer API key" for a key it does not serve) in s0136Response/s0136Result.
// Any other operation is answered with a SOAP fault.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Xml.Linq;

namespace SynoviaApi
{
    public sealed class SynoviaApiServer : IDisposable
    {
        private static readonly XNamespace Soap = "http://schemas.xmlsoap.org/soap/envelope/";
        private static readonly XNamespace Tempuri = "http://tempuri.org/";

        private readonly HttpListener listener = new HttpListener();
        private readonly ConcurrentDictionary<string, List<string>> vehicles = new ConcurrentDictionary<string, List<string>>();

        /// <summary>Starts serving on 127.0.0.1:port.</summary>
        public SynoviaApiServer(int port)
        {
            this.Url = "http://" + IPAddress.Loopback + ":" + port + "/SynoviaApi.svc";
            this.listener.Prefixes.Add("http://" + IPAddress.Loopback + ":" + port + "/");
            this.listener.Start();
            new Thread(this.Serve) { IsBackground = true }.Start();
        }

        /// <summary>The service's address, as the download is given it.</summary>
        public string Url { get; }

        /// <summary>Serves the vehicle under the customer API key.</summary>
        public void AddVehicle(string customerApiKey, string vehicleID)
        {
            this.vehicles.GetOrAdd(customerApiKey, k => new List<string>()).Add(vehicleID);
        }

        public void Dispose()
        {
            this.listener.Close();
        }

        private void Serve()
        {
            while (true)
            {
                HttpListenerContext context;
                try
                {
                    context = this.listener.GetContext();
                }
                catch (Exception) when (!this.listener.IsListening)
                {
                    return;
                }

                try
                {
                    string request = new StreamReader(context.Request.InputStream, Encoding.UTF8).ReadToEnd();
                    Send(context.Response, 200, this.Answer(XDocument.Parse(request)));
                }
                catch (Exception ex)
                {
                    Send(context.Response, 500, Fault(ex.Message));
                }
            }
        }

        private string Answer(XDocument request)
        {
            XElement call = request.Root.Element(Soap + "Body").Elements().Single();
            if (call.Name != Tempuri + "s0136")
                return Fault("Operation " + call.Name.LocalName + " is not served");

            string apiKey = (string)call.Element(Tempuri + "P1");
            string[] vehicleIDs = ((string)call.Element(Tempuri + "P4") ?? string.Empty).Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            List<string> served;
            var result = new XElement("Response");
            if (!this.vehicles.TryGetValue(apiKey ?? string.Empty, out served))
            {
                result.Add(new XElement("Status", new XAttribute("Code", 2), new XAttribute("Message", "Invalid customer API key")));
            }
            else
            {
                var matches = served.Where(v => vehicleIDs.Length == 0 || vehicleIDs.Contains(v)).ToList();
                result.Add(new XElement("Status", new XAttribute("Code", matches.Count > 0 ? 0 : 1)));
                result.Add(matches.Select(v => new XElement("EngineStatus", new XAttribute("VehicleID", v))));
            }
            return Envelope(new XElement(Tempuri + "s0136Response", new XElement(Tempuri + "s0136Result", result)));
        }

        private static string Fault(string message)
        {
            return Envelope(new XElement(Soap + "Fault", new XElement("faultcode", "s:Client"), new XElement("faultstring", message)));
        }

        private static string Envelope(XElement body)
        {
            return new XElement(Soap + "Envelope", new XAttribute(XNamespace.Xmlns + "s", Soap), new XElement(Soap + "Body", body)).ToString(SaveOptions.DisableFormatting);
        }

        private static void Send(HttpListenerResponse response, int status, string text)
        {
            byte[] body = Encoding.UTF8.GetBytes(text);
            response.StatusCode = status;
            response.ContentType = "text/xml; charset=utf-8";
            response.ContentLength64 = body.Length;
            response.OutputStream.Write(body, 0, body.Length);
            response.Close();
        }
    }
}
