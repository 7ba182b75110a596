using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Threading;
using Device;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace IntranetAlvatec.Tests
{
    /// <summary>The stand-in server, started once per test run on a free loopback port (the app reads its URL once).</summary>
    public static class Intranet
    {
        static readonly Lazy<string> url = new Lazy<string>(Start);
        static readonly HttpClient http = new HttpClient();

        public const string Ana = "ana.garcia@alvatec.example";
        public const string Marc = "marc.dubois@alvatec.example";

        public static string Url => url.Value;

        /// <summary>The requests the server received since the last call (method, path, query, body, status as JSON).</summary>
        public static string Received()
        {
            return http.DeleteAsync(Url + "__log").Result.Content.ReadAsStringAsync().Result;
        }

        /// <summary>The server's data as in its file again, and the request log cleared.</summary>
        public static void Reset()
        {
            http.PostAsync(Url + "__reset", null).Result.EnsureSuccessStatusCode();
        }

        static string Start()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            var bin = new DirectoryInfo(AppContext.BaseDirectory.TrimEnd('/'));
            var dll = Path.Combine(bin.Parent.Parent.Parent.Parent.Parent.FullName, "stubs", "IntranetServer", "bin", bin.Parent.Name, "net10.0", "IntranetServer.dll");
            var server = Process.Start(new ProcessStartInfo("dotnet", $"\"{dll}\" --urls http://127.0.0.1:{port}")
            {
                RedirectStandardOutput = true,
                UseShellExecute = false
            });
            server.OutputDataReceived += (s, e) => { };
            server.BeginOutputReadLine();
            AppDomain.CurrentDomain.ProcessExit += (s, e) => server.Kill();
            var root = $"http://127.0.0.1:{port}/";
            for (var i = 0; i < 100; i++)
            {
                try
                {
                    http.GetStringAsync(root + "__log").Wait();
                    Environment.SetEnvironmentVariable("INTRANET_SERVER_URL", root);
                    return root;
                }
                catch (AggregateException)
                {
                    Thread.Sleep(200);
                }
            }
            throw new InvalidOperationException("the stand-in server did not start");
        }
    }

    /// <summary>A fresh phone per test, as a fresh process: its own data folder and none of the app's state kept from an earlier test.</summary>
    public abstract class AppTest : IDisposable
    {
        protected readonly Phone Phone = new Phone { SettleMs = 400 };
        protected readonly string DataFolder = Path.Combine(Path.GetTempPath(), "intranet-tests", Guid.NewGuid().ToString("N"));

        protected AppTest()
        {
            Intranet.Reset();
            App.Locator = null;
            Classes.AppData.Reset();
            Classes.AppCfg.Reset();
            Environment.SetEnvironmentVariable("DEVICE_DATA", DataFolder);
            foreach (var name in new[] { "DEVICE_ACCOUNT", "DEVICE_PASSWORD", "DEVICE_OFFLINE", "DEVICE_LOCATION", "DEVICE_DENY", "DEVICE_PHOTO", "DEVICE_APPS" })
            {
                Environment.SetEnvironmentVariable(name, null);
            }
        }

        /// <summary>Launches the app and signs in with the Azure button; answers the screen after sign-in.</summary>
        protected string SignIn(string account = Intranet.Ana, string password = "password")
        {
            Environment.SetEnvironmentVariable("DEVICE_ACCOUNT", account);
            Environment.SetEnvironmentVariable("DEVICE_PASSWORD", password);
            Phone.WaitFor("Iniciar sesión");
            Intranet.Received();
            return Phone.Tap("Iniciar sesión");
        }

        public void Dispose()
        {
            Phone.Quit();
        }
    }
}
