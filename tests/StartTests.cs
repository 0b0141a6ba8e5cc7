/*
 * Runs the loader's startup checks in one test: every public static patch method except the two
 * named ones must be registered as a prefix or postfix by the "Competitive" owner. The start log
 * must show the SHA-256 of the mod file, Localize and Unlocalize must switch all 11 perk texts and
 * back, and the balance tables must hold 8 differences.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using HarmonyLib;
using Xunit;

namespace Competitive.Tests
{
	public class StartTests : Host
	{
		[Fact]
		public void LoaderStartsTheModWithEveryPatchTextAndDelta()
		{
			Assert.Same(Mod, Melon.Instance);
			// Every patch method of the mod is in place, but the finalizer that names no target and
			// the flashbang's coroutine.
			MethodInfo[] written = typeof(Patches).GetNestedTypes().SelectMany(t => t.GetMethods(BindingFlags.Public | BindingFlags.Static | BindingFlags.DeclaredOnly))
				.Where(m => m.Name != "Handler" && m.Name != "UpdateLight").ToArray();
			// Gathers patch methods from every patched method, keeping only those owned by
			// "Competitive" and removing duplicates, since one method can patch several targets.
			MethodInfo[] patched = Harmony.GetAllPatchedMethods().Select(Harmony.GetPatchInfo)
				.SelectMany(info => info.Prefixes.Concat(info.Postfixes)).Where(p => p.owner == "Competitive").Select(p => p.PatchMethod).Distinct().ToArray();
			Assert.Empty(written.Except(patched).Select(m => m.DeclaringType.Name + "." + m.Name));

			string hash = Convert.ToHexStringLower(SHA256.HashData(File.ReadAllBytes(ModPath)));
			Assert.Contains("[Competitive] The current version you are running has the following SHA-256 signature: " + hash + ".", StartLog);

			string[] perks = Localization.dictionary.Keys.Where(k => k.StartsWith("Perk_")).ToArray();
			// English texts are saved before Localize so the test can check that each perk text
			// changes and that Unlocalize brings back the exact strings.
			string[] english = perks.Select(k => Localization.dictionary[k][0]).ToArray();
			Localizer.Localize();
			Assert.Equal("You walk backwards [FFDD22]20[-]% faster", Localization.dictionary["Perk_Agility_Description"][0]);
			Assert.All(perks.Zip(english), p => Assert.NotEqual(p.Second, Localization.dictionary[p.First][0]));
			Localizer.Unlocalize();
			Assert.Equal(english, perks.Select(k => Localization.dictionary[k][0]));
			Assert.Equal(11, perks.Length);

			Assert.Equal("RUTHLESS COMPETITION", Localization.dictionary["NewsPCTitle"][0]);
			Assert.StartsWith("[FFDD22]Competitive[-]", Localization.dictionary["NewsPCContent"][0]);
			Assert.StartsWith("Remember to check out", Localization.dictionary["NewsPCFooter"][0]);

			// The count adds survivor and monster differences together, so a change to either
			// table breaks it.
			Assert.Equal(8, Balance.Survivors.Differences.Values.Sum(d => d.Count) + Balance.Monsters.Differences.Values.Sum(d => d.Count));
			Assert.Equal(2, Balance.Survivors.Differences["ClassicHannah"][SurvivorStats.Hearing]);
			Assert.Equal(-2, Balance.Monsters.Differences["MonsterBanshee"][MonsterStats.Endurance]);
			Assert.Equal(2, Balance.Monsters.Differences["MonsterBrute"][MonsterStats.Perception]);
		}
	}
}
