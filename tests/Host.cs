using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using Competitive;
using HarmonyLib;
using MelonLoader;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Competitive.Tests
{
	/// <summary>
	/// Loads the built mod once through the loader stand-in, as the game does, and lays a fresh
	/// game world for each test.
	/// </summary>
	public abstract class Host
	{
		#region Variables
		public static readonly StringWriter Log = new StringWriter();
		public static readonly MelonMod Mod;
		public static readonly string StartLog;
		public static readonly string ModPath = Path.Combine(AppContext.BaseDirectory, "Competitive.dll");
		#endregion
		#region Methods
		static Host()
		{
			Console.SetOut(TextWriter.Synchronized(Log));
			Mod = Loader.Load(ModPath);
			StartLog = Log.ToString();
		}

		/// <summary>
		/// No request leaves this machine: the version URL goes through a local proxy, and with no
		/// version server there nothing answers.
		/// </summary>
		protected Host()
		{
			Localizer.Unlocalize();
			Global.IsInvalid = false;
			Global.IsOutdated = false;
			WebRequest.DefaultWebProxy = new WebProxy("http://127.0.0.1:9");
			AI.Reset();
			Patches.SurvivorBotEntityMovementPatch.CreatureSeen = false;
			PanelManager.Instance = new PanelManager();
			PlayerProgressManager.Instance = new PlayerProgressManager();
			GameManager.Clear();
			Log.GetStringBuilder().Clear();
		}

		/// <summary>
		/// A playing stage with a creature at the origin and the given survivors, 20 units apart
		/// along x.
		/// </summary>
		protected static StageScript Stage(GameModes mode, int survivors = 2, bool botCreature = false, bool botSurvivors = false)
		{
			StageScript stage = new StageScript { GameMode = mode, State = StageScript.StageState.Playing, InitialSurvivorCount = survivors, CurrentSurvivorCount = survivors, AliveSurvivorsCount = survivors };
			StageScript.Instance = stage;
			stage.Monster = new MonsterController { IsBot = botCreature, Definition = new MonsterDefinition { Id = "Monster" } };
			stage.Monster.Data = new MonsterData(stage.Monster, new MonsterClothingDefinition { Id = "MonsterOutfit" }, new TotemDefinition());
			for (int i = 0; i < survivors; i++)
			{
				SurvivorController survivor = new SurvivorController { IsBot = botSurvivors, Definition = new SurvivorDefinition { Id = "Survivor" + i } };
				survivor.Data = new SurvivorData(survivor, new SurvivorClothingDefinition(), new FlashlightDefinition());
				survivor.Movement = new SurvivorBotEntityMovement { Controller = survivor };
				survivor.transform.position = new Vector3(20f * (i + 1), 0f, 0f);
				stage.Survivors.Add(survivor);
			}
			stage.LocalCharacter = stage.Survivors.Count > 0 ? stage.Survivors[0] : stage.Monster;
			return stage;
		}

		/// <summary>
		/// Calls a method of the game as the engine does, whatever its access.
		/// </summary>
		protected static object Call(object target, string method, params object[] args)
		{
			try
			{
				return AccessTools.Method(target.GetType(), method).Invoke(target, args);
			}
			catch (TargetInvocationException e)
			{
				throw e.InnerException;
			}
		}

		/// <summary>
		/// Starts the version server replacement on the DLL's signature and points the mod at it.
		/// </summary>
		protected static TcpListener VersionServer(string dll)
		{
			TcpListener listener = global::VersionServer.Program.Start(0, dll);
			WebRequest.DefaultWebProxy = new WebProxy("http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port);
			return listener;
		}

		/// <summary>
		/// The panel on top: the last one pushed or switched to.
		/// </summary>
		protected static object Top => PanelManager.Instance.Panels.LastOrDefault();

		protected static bool Ranked => (bool)AccessTools.Field(typeof(Localizer), "Ranked").GetValue(null);

		protected static T Get<T>(object target, string field) => (T)AccessTools.Field(target.GetType(), field).GetValue(target);

		protected static void Set(object target, string field, object value) => AccessTools.Field(target.GetType(), field).SetValue(target, value);
		#endregion
	}
}
