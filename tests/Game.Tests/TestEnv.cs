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
            // The game's sprite collection cache (statics) keeps collections whose objects the reset engine destroyed.
            foreach (string cache in new[] { "sCollections", "sSpriteUsing", "sSpriteLoading" })
                ((System.Collections.IDictionary)typeof(CollectionManager).GetField(cache, BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).Clear();
            // The host's scene contents only for a test that asks for them (Program.RegisterScenes); its prefabs always.
            Program.UnregisterScenes();
            Program.RegisterPrefabs();
            Environment.SetEnvironmentVariable("GAME_DATA_PATH", Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N")));
            // The seed player's language, so the login does not switch it.
            Singleton<LocalizationManager>.instance.SetLocale(SystemLanguage.Russian);
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            Server = new GameServer.Server(port);
            Server.State.Created = createdPlayer;
            Server.Start();
            Environment.SetEnvironmentVariable("GAME_HOST_MAP", Server.HostMap);
        }

        /// <summary>The shipped texts of the current language, as the start loads them (for tests that skip the start).</summary>
        public static void LoadTexts()
        {
            Singleton<FCLocalization>.instance.LoadLocaleFromServer();
        }

        /// <summary>Steps the engine until every request sent has its answer handled.</summary>
        public static void Settle()
        {
            EngineLoop.Step();
            bool done = false;
            SingletonBehaviour<RequestBehaviour>.instance.WaitForAllRequestsComplete(() => done = true);
            Assert.True(EngineLoop.RunUntil(() => done, 10f));
            EngineLoop.Step();
        }

        /// <summary>Gives each empty object field (GameObject, Transform, widget, game behaviour) a child of its own, as a prefab holds them.</summary>
        public static T Fill<T>(T component, int depth = 2) where T : Component
        {
            foreach (FieldInfo f in component.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
            {
                Type t = f.FieldType;
                if ((f.GetValue(component) as UnityEngine.Object) != null || t.IsAbstract) continue;
                if (t == typeof(GameObject))
                    f.SetValue(component, NewChild(component.gameObject, f.Name));
                else if (t == typeof(Transform))
                    f.SetValue(component, NewChild(component.gameObject, f.Name).transform);
                else if (typeof(Component).IsAssignableFrom(t) && depth > 0)
                {
                    Component added = NewChild(component.gameObject, f.Name).AddComponent(t);
                    f.SetValue(component, added);
                    if (t.Assembly == typeof(User).Assembly)
                        Fill(added, depth - 1);
                }
            }
            return component;
        }

        static GameObject NewChild(GameObject parent, string name)
        {
            var go = new GameObject(name);
            go.transform.SetParent(parent.transform, false);
            return go;
        }

        public void Dispose()
        {
            EngineLoop.Reset();
            Server.Dispose();
        }
    }
}
