/*
 * In ranked play, computes monster stats from the definition plus balance tables. GetBaseStat
 * picks the stat's field, defaults to Medium for any other stat, and adds the monster's entry from
 * Balance.Monsters.Differences when there is one. GetStat does the same and then applies the
 * outfit: the clothing table difference, plus one for its boosted stat and minus one for its
 * nerfed stat.
 */
using UnityEngine;

namespace Competitive
{
	public static partial class Patches
	{
		public static class MonsterDefinitionPatch
		{
			public static bool GetBaseStat(object[] __args, MonsterDefinition __instance, ref SurvivorStatValues __result)
			{
				if (!Localizer.Ranked)
					return true;
				MonsterStats stat = (MonsterStats)__args[0];
				SurvivorStatValues output =
					stat == MonsterStats.Totems ? __instance.Totems :
					stat == MonsterStats.Speed ? __instance.Speed :
					stat == MonsterStats.Instinct ? __instance.Instinct :
					stat == MonsterStats.Resistance ? __instance.Resistance :
					stat == MonsterStats.Power ? __instance.Power :
					stat == MonsterStats.Strength ? __instance.Strength :
					stat == MonsterStats.Horror ? __instance.Horror
					: SurvivorStatValues.Medium;
				// Both lookups must hit: with no entry for this monster id or for this stat,
				// nothing is added. The sum is not clamped here.
				if (Balance.Monsters.Differences.ContainsKey(__instance.Id))
					if (Balance.Monsters.Differences[__instance.Id].ContainsKey(stat))
						output += Balance.Monsters.Differences[__instance.Id][stat];
				__result = output;
				return false;
			}
			/// <summary>
			/// As in GetBaseStat, unlisted stats start at Medium.
			/// </summary>
			public static bool GetStat(object[] __args, MonsterDefinition __instance, ref SurvivorStatValues __result)
			{
				if (!Localizer.Ranked)
					return true;
				MonsterStats stat = (MonsterStats)__args[0];
				MonsterClothingDefinition outfit = (MonsterClothingDefinition)__args[1];
				SurvivorStatValues output =
					stat == MonsterStats.Totems ? __instance.Totems :
					stat == MonsterStats.Speed ? __instance.Speed :
					stat == MonsterStats.Instinct ? __instance.Instinct :
					stat == MonsterStats.Resistance ? __instance.Resistance :
					stat == MonsterStats.Power ? __instance.Power :
					stat == MonsterStats.Strength ? __instance.Strength
					: stat == MonsterStats.Horror ? __instance.Horror : SurvivorStatValues.Medium;
				if (Balance.Monsters.Differences.ContainsKey(__instance.Id))
					if (Balance.Monsters.Differences[__instance.Id].ContainsKey(stat))
						output += Balance.Monsters.Differences[__instance.Id][stat];
				// The outfit's Id selects its entry in the clothing difference table, and this
				// follows the same two-level lookup.
				if (Balance.Monsters.Clothing.Differences.ContainsKey(outfit.Id))
					if (Balance.Monsters.Clothing.Differences[outfit.Id].ContainsKey(stat))
						output += Balance.Monsters.Clothing.Differences[outfit.Id][stat];
				// For example, base Medium, a monster difference of +1, an outfit difference of -1
				// and the outfit boosting this stat give Medium + 1 - 1 + 1, one step above
				// Medium.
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
