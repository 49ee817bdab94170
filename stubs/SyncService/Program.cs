// Stand-in for the MyMicroBalance synchronisation web service (WCF, BasicHttpBinding, contract
// IMyMicroBalanceSynchronize in http://tempuri.org/ plus IReferencePairSyncServiceV2) and for the
// AI agent call it carries. The real service cannot be had, so this small server keeps per user
// what the clients push and answers from that. Start: mono SyncService.exe [port] [store file].
using System;

namespace SyncService
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 8733;
            var address = new Uri("http://127.0.0.1:" + port + "/Sync.svc");
            using (SyncServer.Start(address, args.Length > 1 ? args[1] : null))
            {
                Console.WriteLine("listening on " + address);
                Console.WriteLine("main contract at " + address + "/soap, reference pairs at " + address + "/reference-pairs-v2; press Enter to stop");
                if (Console.ReadLine() == null) System.Threading.Thread.Sleep(System.Threading.Timeout.Infinite);
            }
        }
    }
}
