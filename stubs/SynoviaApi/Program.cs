// Stand-in for the Synovia telematics service (see SynoviaApiServer.cs), run alone:
//   mono SynoviaApi.exe <port> <api key>=<vehicle id>[,<vehicle id>...] ...
// serves the vehicles given under each API key at http://127.0.0.1:<port>/SynoviaApi.svc until stopped.
using System;
using System.Threading;

namespace SynoviaApi
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            int port;
            if (args.Length < 1 || !int.TryParse(args[0], out port))
            {
                Console.Error.WriteLine("usage: SynoviaApi <port> <api key>=<vehicle id>[,<vehicle id>...] ...");
                return 2;
            }

            using (var server = new SynoviaApiServer(port))
            {
                for (int i = 1; i < args.Length; i++)
                {
                    string[] key = args[i].Split(new[] { '=' }, 2);
                    foreach (string vehicleID in (key.Length > 1 ? key[1] : string.Empty).Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
                    {
                        server.AddVehicle(key[0], vehicleID);
                    }
                }

                Console.WriteLine("Synovia API stand-in at " + server.Url);
                Thread.Sleep(Timeout.Infinite);
            }

            return 0;
        }
    }
}
