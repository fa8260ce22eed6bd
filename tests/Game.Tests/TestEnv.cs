using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    /// <summary>A fresh engine and GameServer stand-in for one test, with the host map pointing at it.</summary>
    public sealed class TestEnv : IDisposable
    {
        public GameServer.Server Server { get; private set; }

        public TestEnv(bool createdPlayer = false)
        {
            EngineLoop.Reset();
            // The plug-in's VK SDK (a static) keeps its engine object and login; the reset engine needs a new one.
            typeof(UnityVKPluginNS.VKSdk).GetField("sInstance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            // The host's scene contents only for a test that asks for them (Program.RegisterScenes); its prefabs always.
            Program.UnregisterScenes();
            Program.RegisterPrefabs();
            Environment.SetEnvironmentVariable("GAME_DATA_PATH", Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N")));
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            Server = new GameServer.Server(port);
            Server.State.Created = createdPlayer;
            Server.Start();
            Environment.SetEnvironmentVariable("GAME_HOST_MAP", Server.HostMap);
        }

        public void Dispose()
        {
            EngineLoop.Reset();
            Server.Dispose();
        }
    }
}
