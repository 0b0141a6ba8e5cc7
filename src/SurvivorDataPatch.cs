/*
 * Versus tuning for survivors. The interval getters replace cooldowns: the compass uses 30 per
 * alive survivor, or 30 per initial survivor for ghosts. The ghost light uses 20 per initial
 * survivor, lightsticks 20 per alive survivor, and shouts 10, or 60 under shout penalty. The
 * item-use prefix and postfix bracket the use of item type 0 so that it runs at an effectiveness
 * of 1 and costs one max life when lives are not full. CreatePerks drops BigBoy and Elder, sets
 * Agility to 1.2 and the Deaf modifier to 0.7, and SetAutoBalanceBoost is blocked.
 */
using Milkstone.Logic.Buffs;
using System;
using System.Collections.Generic;
using Logic.Perks;
using Milkstone.Logic.Shop;
using HarmonyLib;
using System.Reflection;

namespace Competitive
{
	public static partial class Patches
	{
		public static class SurvivorDataPatch
        {
			public static void Constructor(SurvivorData __instance)
			{
			}
			public static bool get_CompassUseInterval(SurvivorData __instance, ref float __result)
			{
				if (StageScript.Instance.GameMode != GameModes.Versus)
					return true;
				// For example, 3 alive gives 90, and a ghost in a 4-survivor match gives 120.
				__result = __instance.IsGhost ? StageScript.Instance.InitialSurvivorCount * 30f : StageScript.Instance.AliveSurvivorsCount * 30f;
				return false;
			}
			public static bool get_GhostLightInterval(ref float __result)
			{
				if (StageScript.Instance.GameMode != GameModes.Versus)
					return true;
				__result = StageScript.Instance.InitialSurvivorCount * 20f;
				return false;
			}
			public static bool get_LightstickInterval(SurvivorData __instance, ref float __result)
			{
				if (StageScript.Instance.GameMode != GameModes.Versus)
					return true;
				__result = StageScript.Instance.AliveSurvivorsCount * 20f;
				return false;
			}
			public static bool get_ShoutInterval(ref float __result, bool ___shoutPenalty)
			{
				if (StageScript.Instance.GameMode != GameModes.Versus)
					return true;
				__result = ___shoutPenalty ? 60f : 10f;
				return false;
			}
			public static bool UsedConsumibleItemPrefix(object[] __args, SurvivorData __instance, ref BuffedFloat __state)
			{
				if (StageScript.Instance.GameMode != GameModes.Versus)
					return true;
				ConsumibleItems type = (ConsumibleItems)__args[0];
				// Only the item type whose underlying value is 0 is handled here; every other type
				// goes to the original unchanged.
				if (type != 0)
					return true;

				// Effectiveness above 1 is saved in __state and replaced by a plain 1 for this
				// use. At or below 1, nothing is saved and __state stays null.
				if (__instance.ConsumibleItemEffectiveness.Value > 1f)
				{
					__state = __instance.ConsumibleItemEffectiveness;
					__instance.ConsumibleItemEffectiveness = new BuffedFloat(1f);
				}

				if (!__instance.Lives.IsMaxedOut)
				{
					// When lives are not full, the max lives drop by one before the original
					// handles the item.
					__instance.Lives.MaxValue -= 1;
				}

				return true;
			}
			public static void UsedConsumibleItemPostfix(SurvivorData __instance, BuffedFloat __state)
			{
				if (StageScript.Instance.GameMode != GameModes.Versus)
					return;
				// A null state means the prefix swapped nothing, so the current effectiveness is
				// kept.
				if (__state == null)
					return;
				__instance.ConsumibleItemEffectiveness = __state;
			}
			public static bool CreatePerks(object[] __args, SurvivorData __instance, SurvivorDefinition ___characterDefinition, List<SurvivorPerkInstance> ___perks)
			{
				if (StageScript.Instance.GameMode != GameModes.Versus)
					return true;
				bool classicMode = (bool)__args[0];
				foreach (SurvivorPerk survivorPerk in ___characterDefinition.Perks)
				{
					if (survivorPerk == null || (classicMode && !survivorPerk.AllowInClassicMode) || survivorPerk.Id == "BigBoy" || survivorPerk.Id == "Elder")
					{
						continue;
					}
					if (survivorPerk is Agility agility)
						agility.Multiplier = 1.2f;
					
					// Only perks whose exact type is SurvivorStatModifier (not subclasses) and
					// whose Id is Deaf get the multiplier 0.7.
					Type type = AccessTools.TypeByName("Logic.Perks.SurvivorStatModifier");
					FieldInfo idField = type.GetField("Id");
					FieldInfo multField = type.GetField("Multiplier");
					if (survivorPerk.GetType() == type)
						if ((string)idField.GetValue(survivorPerk) == "Deaf")
						{
							multField.SetValue(survivorPerk, 0.7f);
						}

					// Definitions are changed in place before the instance is created from them.
					___perks.Add(survivorPerk.CreateInstance(__instance));
				}
				return false;
			}
			public static bool SetAutoBalanceBoost()
			{
				if (StageScript.Instance.GameMode != GameModes.Versus)
					return true;
				return false;
			}
		}
	}
}
