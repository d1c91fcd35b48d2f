// Test helper: every test starts from a fresh engine stand-in, its own data folder and the game-server stand-in.
using System;
using System.IO;
using System.Runtime.CompilerServices;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace MelriRia.Tests
{
	public abstract class EngineTest : IDisposable
	{
		static GameServerStandIn.GameServer server;

		protected static GameServerStandIn.GameServer Server
		{
			get
			{
				if (server == null)
				{
					server = new GameServerStandIn.GameServer();
					Environment.SetEnvironmentVariable("MELRIRIA_SERVER", server.Start());
				}
				return server;
			}
		}

		protected EngineTest()
		{
			EngineLoop.Reset();
			EngineLoop.LogToConsole = false;
			EngineLoop.ResourcesFolder = Path.Combine(TestsFolder(), "..", "..", "Resources");
			EngineLoop.PersistentDataPath = Path.Combine(Path.GetTempPath(), "MelriRiaTests", Guid.NewGuid().ToString("N"));
			UnityEngine.Random.InitState(12345);
			Server.ToString();
			ResetProcessSingletons();
		}

		/// <summary>Managers the program keeps for its whole run (static singletons) start afresh, as in a new process.</summary>
		static void ResetProcessSingletons()
		{
			foreach (var (type, field) in new[] { (typeof(AppSettingsManager), "instance"), (typeof(CoinStoreManager), "_instance"),
				(typeof(LobbyPersistentData), "m_instance"), (typeof(LoadingManager), "instance"), (typeof(AssetBundleManager), "_instance") })
				type.GetField(field, System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public).SetValue(null, null);
			((System.Collections.IDictionary)typeof(DialogManager).GetField("dialogsDictonary", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
				.GetValue(DialogManager.sharedManager())).Clear();
			AssetBundleManager.wasDestroyed = false;
			((System.Collections.Generic.HashSet<string>)typeof(ChartboostSDK.Chartboost).GetField("cachedRewardedVideos", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic).GetValue(null)).Clear();
		}

		/// <summary>This test project's folder, found from this source file so that any build output folder works.</summary>
		protected static string TestsFolder([CallerFilePath] string file = "")
		{
			return Path.GetDirectoryName(file);
		}

		/// <summary>An inactive GameObject with the given components, registered as a prefab under path.</summary>
		protected static GameObject Prefab(string path, params Type[] components)
		{
			GameObject go = new GameObject(Path.GetFileName(path));
			go.SetActive(false);
			foreach (Type t in components)
				go.AddComponent(t);
			EngineLoop.RegisterPrefab(path, go);
			return go;
		}

		public virtual void Dispose()
		{
			EngineLoop.Reset();
		}
	}
}
