// Stands in for MelonLoader, the loader that hosts the mod inside the game: a small working
// replacement holding only what the mod calls, plus the loader's own part (Loader).
using System;
using System.IO;
using System.Reflection;
using System.Security.Cryptography;

namespace MelonLoader
{
	/// <summary>
	/// The assembly attribute by which the loader finds the mod's class.
	/// </summary>
	[AttributeUsage(AttributeTargets.Assembly)]
	public class MelonInfoAttribute : Attribute
	{
		public readonly Type SystemType;
		public readonly string Name;
		public readonly string Version;
		public readonly string Author;

		public MelonInfoAttribute(Type type, string name, string version, string author)
		{
			SystemType = type;
			Name = name;
			Version = version;
			Author = author;
		}
	}

	/// <summary>
	/// The loaded mod file.
	/// </summary>
	public class MelonAssembly
	{
		/// <summary>
		/// SHA-256 of the mod's DLL file, as lower-case hex.
		/// </summary>
		public readonly string Hash;

		public MelonAssembly(string path)
		{
			using (SHA256 sha = SHA256.Create())
				Hash = BitConverter.ToString(sha.ComputeHash(File.ReadAllBytes(path))).Replace("-", "").ToLowerInvariant();
		}
	}

	public static class MelonLogger
	{
		/// <summary>
		/// Writes "[ModName] text" lines to the console.
		/// </summary>
		public class Instance
		{
			readonly string name;

			public Instance(string name)
			{
				this.name = name;
			}

			public void Msg(object text)
			{
				Console.WriteLine("[" + name + "] " + text);
			}

			public void Error(object text)
			{
				Console.WriteLine("[" + name + "] [ERROR] " + text);
			}
		}
	}

	public abstract class MelonMod
	{
		public HarmonyLib.Harmony HarmonyInstance { get; internal set; }
		public MelonLogger.Instance LoggerInstance { get; internal set; }
		public MelonAssembly MelonAssembly { get; internal set; }

		public virtual void OnInitializeMelon() { }
		public virtual void OnLateInitializeMelon() { }
		public virtual void OnLateUpdate() { }
	}

	/// <summary>
	/// The loader's part: loads a mod DLL, creates the class its MelonInfo names, hands it its
	/// Harmony instance, logger and assembly, and runs its start hooks.
	/// </summary>
	public static class Loader
	{
		#region Methods
		public static MelonMod Load(string path)
		{
			Assembly assembly = Assembly.LoadFrom(path);
			MelonInfoAttribute info = assembly.GetCustomAttribute<MelonInfoAttribute>();
			if (info == null) throw new InvalidOperationException(path + " has no MelonInfo.");
			MelonMod mod = (MelonMod)Activator.CreateInstance(info.SystemType);
			mod.HarmonyInstance = new HarmonyLib.Harmony(info.Name);
			mod.LoggerInstance = new MelonLogger.Instance(info.Name);
			mod.MelonAssembly = new MelonAssembly(path);
			mod.OnInitializeMelon();
			mod.OnLateInitializeMelon();
			return mod;
		}
		#endregion
	}
}
