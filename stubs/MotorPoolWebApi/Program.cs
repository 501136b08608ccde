// Stand-in for the motor-pool web API (see MotorPoolWebApiServer.cs), run alone:
//   mono MotorPoolWebApi.exe [port]
// serves on http://127.0.0.1:<port>/ (80 unless given) until stopped.
using System;
using System.Threading;

namespace MotorPoolWebApi
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            int port = 80;
            if (args.Length > 0 && !int.TryParse(args[0], out port))
            {
                Console.Error.WriteLine("usage: MotorPoolWebApi [port]");
                return 2;
            }

            using (new MotorPoolWebApiServer(port))
            {
                Console.WriteLine("Motor-pool web API stand-in at http://127.0.0.1:" + port + "/");
                Thread.Sleep(Timeout.Infinite);
            }

            return 0;
        }
    }
}
