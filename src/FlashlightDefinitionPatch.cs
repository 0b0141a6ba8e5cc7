/*
 * In ranked play, replaces the flashlight stat lookup. Speed is capped at Medium, endurance,
 * stealth and exploration come straight from the definition, and any other stat reads as Medium.
 */
using UnityEngine;
using HarmonyLib;

namespace Competitive
{
	public static partial class Patches
	{
		public static class FlashlightDefinitionPatch
		{
			public static bool GetStat(object[] __args, FlashlightDefinition __instance, ref SurvivorStatValues __result)
			{
				if (!Localizer.Ranked)
					return true;
				SurvivorStats stat = (SurvivorStats)__args[0];
				switch (stat)
				{
					case SurvivorStats.Speed:
						// This cap works only downward: a speed below Medium passes through, and
						// anything at or above Medium becomes Medium.
						__result = __instance.Speed < SurvivorStatValues.Medium ? __instance.Speed : SurvivorStatValues.Medium;
						break;
					case SurvivorStats.Endurance:
						__result = __instance.Endurance;
						break;
					case SurvivorStats.Stealth:
						__result = __instance.Stealth;
						break;
					case SurvivorStats.Exploration:
						__result = __instance.Exploration;
						break;
					default:
						__result = SurvivorStatValues.Medium;
						break;
				}
				return false;
			}
		}
	}
}
