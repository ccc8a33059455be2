// Stand-in for the bank's servers: starts them on 127.0.0.1 at the given port, with the data file
// beside it or the one given.
using System;
using System.IO;
using System.Text;
using System.Threading;

namespace BankServer
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            Console.OutputEncoding = Encoding.UTF8;
            int port = args.Length > 0 ? int.Parse(args[0]) : 8090;
            string data = args.Length > 1 ? args[1] : Path.Combine(AppContext.BaseDirectory, "bank.json");
            BankServer server = new BankServer(data, port);
            server.Start();
            Console.WriteLine("bank server on http://127.0.0.1:" + port + "/ with " + data);
            Thread.Sleep(Timeout.Infinite);
            return 0;
        }
    }
}
