// Runs the stand-in K3000 server (see K3000Server.cs): mono K3000Stub.exe <url> <data file>
using System;
using System.Threading;

namespace K3000Stub
{
    public static class Program
    {
        public static int Main(string[] i_Args)
        {
            if (i_Args.Length != 2)
            {
                Console.Error.WriteLine("usage: mono K3000Stub.exe <url> <data file>");
                return 2;
            }
            K3000Server server = new K3000Server(i_Args[0], i_Args[1]);
            server.Start();
            Console.WriteLine("K3000 stand-in serving {0}", server.Url);
            Thread.Sleep(Timeout.Infinite);
            return 0;
        }
    }
}
