using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using Example;
using Fusion;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// Each test starts the engine afresh with its own persistent data folder, as a new run of the game.
    /// </summary>
    public abstract class GameTest : IDisposable
    {
        protected readonly string DataPath;

        protected GameTest()
        {
            DataPath = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(DataPath);
            Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", DataPath);
            EngineHost.LogToConsole = false;
            EngineHost.Reset();
            FusionHost.Reset();
            Assets.Reset();
            API.APIHelper.ApiToken = null;
            typeof(ValteLor.AppConfig).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            APISettings.Environment.url = BackendUrl;
        }

        /// <summary>The backend replacement listens on a free loopback port of this test run.</summary>
        static readonly string BackendUrl = FreeLoopbackUrl();

        static string FreeLoopbackUrl()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return $"http://127.0.0.1:{port}";
        }

        /// <summary>Starts the program as the example does: the backend and the first scene.</summary>
        protected static void StartGame() => Scenes.Start();

        protected static void Run(string command) => Commands.Run(command);

        protected static GameObject Find(string path) =>
            EngineHost.Find(path) ?? throw new Xunit.Sdk.XunitException($"No object at {path}");

        protected static T Get<T>(string path) where T : Component => Find(path).GetComponent<T>();

        public virtual void Dispose()
        {
            EngineHost.Reset();
        }
    }
}
