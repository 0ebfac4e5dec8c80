/*
 * Sets up one separate run of the app against the local store server. It makes a fresh temp folder
 * split into server data and app data, and picks a free loopback port. It then sets environment
 * variables that point the app's persistent data at the app folder and send the three named hosts
 * to that port. The constructor starts the server unless told not to. StartServer starts another
 * on the same port and data folder, and its caller must dispose the handle it returns. Dispose
 * stops only the constructor's server and clears both variables.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;

namespace AssemblyCSharp.Tests
{
    // A run of the app against the server stand-in: the server on a free port of this machine, the hosts the code
    // names redirected to it, and a fresh persistent-data folder; all undone on Dispose.
    public sealed class TestStore : IDisposable
    {
        public readonly string Data, AppData, PriceFile;
        readonly StoreServer.Handle m_Server;

        public TestStore(bool startServer = true)
        {
            var root = Path.Combine(Path.GetTempPath(), "store-test-" + Guid.NewGuid().ToString("N"));
            Data = Path.Combine(root, "server"); AppData = Path.Combine(root, "app");
            Directory.CreateDirectory(AppData);
            PriceFile = Path.Combine(RepoRoot(), "stubs", "StoreServer", "prices.csv");
            int port = FreePort();
            Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", AppData);
            Environment.SetEnvironmentVariable("UNITY_WWW_REDIRECT", string.Join(";",
                new[] { "https://www.welnenia.example", "http://renderfarm.welnenia.example", "https://mailer.example" }.Select(h => h + "=http://127.0.0.1:" + port)));
            Port = port;
            if (startServer) m_Server = StoreServer.Start(port, Data, PriceFile);
        }

        public int Port { get; }
        public StoreServer.Handle StartServer(string priceFile = null) { return StoreServer.Start(Port, Data, priceFile ?? PriceFile); }

        // the list's price of a SKU; a SKU that the list lacks fails the test
        public float Price(string sku)
        {
            var line = File.ReadLines(PriceFile).FirstOrDefault(l => l.StartsWith(sku + ","));
            Xunit.Assert.True(line != null, sku + " has no price in prices.csv");
            // The price is the text after "SKU,", so a line "ABC,12.5" gives 12.5 for ABC.
            return float.Parse(line.Substring(sku.Length + 1));
        }

        public string[] Files(string folder, string pattern = "*")
        {
            var dir = Path.Combine(Data, folder);
            // Sorting by path keeps callers' First, Last and order checks stable; a folder that
            // does not exist yet gives an empty array.
            return Directory.Exists(dir) ? Directory.GetFiles(dir, pattern, SearchOption.AllDirectories).OrderBy(f => f).ToArray() : new string[0];
        }

        public void Dispose()
        {
            m_Server?.Dispose();
            Environment.SetEnvironmentVariable("UNITY_WWW_REDIRECT", null);
            Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", null);
        }

        static int FreePort()
        {
            var l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int port = ((IPEndPoint)l.LocalEndpoint).Port;
            // Stopping the listener frees the port it reported, so the server can bind it next.
            l.Stop();
            return port;
        }

        public static string RepoRoot()
        {
            // Walks up from each start folder in turn and returns the first directory holding
            // Assembly-CSharp.csproj.
            foreach (var start in new[] { AppContext.BaseDirectory, Directory.GetCurrentDirectory(), Player.SceneBuilder.ResourcesFolder() })
                for (var d = new DirectoryInfo(start); d != null; d = d.Parent)
                    if (File.Exists(Path.Combine(d.FullName, "Assembly-CSharp.csproj"))) return d.FullName;
            throw new DirectoryNotFoundException("Assembly-CSharp.csproj");
        }
    }
}
