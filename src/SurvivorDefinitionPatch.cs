/*
 * In ranked play, survivor stats come from the definition plus balance tables, as in
 * MonsterDefinitionPatch. GetBaseStat starts any other stat at default(SurvivorStatValues) and
 * adds the survivor's difference entry. GetStat forces Speed to High, starts any other stat at
 * Medium, and then adds the survivor and clothing differences. It finishes with plus one for the
 * outfit's boosted stat and minus one for its nerfed stat.
 */
using UnityEngine;

namespace Competitive
{
	public static partial class Patches
	{
		public static class SurvivorDefinitionPatch
		{
			public static bool GetBaseStat(object[] __args, SurvivorDefinition __instance, ref SurvivorStatValues __result)
			{
				if (!Localizer.Ranked)
					return true;
				SurvivorStats stat = (SurvivorStats)__args[0];
				// A stat outside the seven listed keeps the enum's default value here, unlike
				// GetStat, which uses Medium.
				SurvivorStatValues output = default(SurvivorStatValues);
				if (stat == SurvivorStats.Bravery)
					output = __instance.Bravery;
				if (stat == SurvivorStats.Endurance)
					output = __instance.Endurance;
				if (stat == SurvivorStats.Exploration)
					output = __instance.Exploration;
				if (stat == SurvivorStats.Flashlight)
					output = __instance.Flashlight;
				if (stat == SurvivorStats.Speed)
					output = __instance.Speed;
				if (stat == SurvivorStats.Stealth)
					output = __instance.Stealth;
				if (stat == SurvivorStats.Vitality)
					output = __instance.Vitality;
				// Both the survivor id and the stat must be in the table for a difference to be
				// added.
				if (Balance.Survivors.Differences.ContainsKey(__instance.Id))
					if (Balance.Survivors.Differences[__instance.Id].ContainsKey(stat))
						output += Balance.Survivors.Differences[__instance.Id][stat];
				__result = output;
				return false;
			}
			public static bool GetStat(object[] __args, SurvivorDefinition __instance, ref SurvivorStatValues __result)
			{
				if (!Localizer.Ranked)
					return true;
				SurvivorStats stat = (SurvivorStats)__args[0];
				SurvivorClothingDefinition outfit = (SurvivorClothingDefinition)__args[1];
				SurvivorStatValues output =
					stat == SurvivorStats.Bravery ? __instance.Bravery :
					stat == SurvivorStats.Endurance ? __instance.Endurance :
					stat == SurvivorStats.Exploration ? __instance.Exploration :
					stat == SurvivorStats.Flashlight ? __instance.Flashlight :
					stat == SurvivorStats.Speed ? SurvivorStatValues.High :
					stat == SurvivorStats.Stealth ? __instance.Stealth :
					stat == SurvivorStats.Vitality ? __instance.Vitality
					: SurvivorStatValues.Medium;
				if (Balance.Survivors.Differences.ContainsKey(__instance.Id))
					if (Balance.Survivors.Differences[__instance.Id].ContainsKey(stat))
						output += Balance.Survivors.Differences[__instance.Id][stat];
				if (Balance.Survivors.Clothing.Differences.ContainsKey(outfit.Id))
					if (Balance.Survivors.Clothing.Differences[outfit.Id].ContainsKey(stat))
						output += Balance.Survivors.Clothing.Differences[outfit.Id][stat];
				// A stat that is both boosted and nerfed nets to zero.
				if (outfit.BoostedStat == stat)
					output += 1;
				if (outfit.NerfedStat == stat)
					output -= 1;
				__result = output;
				return false;
			}
		}
	}
}
