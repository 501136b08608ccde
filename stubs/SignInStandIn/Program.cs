// Stand-in for the identity server of the site's sign-in branch (see SignInServer.cs), run alone:
//   mono SignInStandIn.exe <port> [user]
// serves on http://127.0.0.1:<port>/ until stopped; user is signed in when a request names none.
using System;
using System.Threading;

namespace SignInStandIn
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            int port;
            if (args.Length < 1 || !int.TryParse(args[0], out port))
            {
                Console.Error.WriteLine("usage: SignInStandIn <port> [user]");
                return 2;
            }

            using (new SignInServer(port, args.Length > 1 ? args[1] : null))
            {
                Console.WriteLine("Sign-in stand-in at http://127.0.0.1:" + port + "/ (authority: any path below it, e.g. /adfs)");
                Thread.Sleep(Timeout.Infinite);
            }

            return 0;
        }
    }
}
