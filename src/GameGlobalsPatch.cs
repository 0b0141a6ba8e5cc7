/*
 * Overrides game-wide tuning formulas. SurvivorWoundedSpeed replaces the wounded speed factor in
 * every mode. The item and goal count overrides apply only in ranked play, and the monster
 * overrides apply only in Versus; outside those, the original runs. The ranked count overrides log
 * any exception and then let the original run.
 */
using System;

namespace Competitive
{
	public static partial class Patches
	{
		public static class GameGlobalsPatch
		{
			/// <summary>
			/// The factor drops by 0.05 for each missing point, divided by bonus. For example, max
			/// 3, value 1 and bonus 1 give 1 - 0.05 × 2 = 0.9, and a maxed-out value gives exactly
			/// 1.
			/// </summary>
			public static bool SurvivorWoundedSpeed(object[] __args, ref float __result)
			{
				Milkstone.Utils.LimitedInt wounded = (Milkstone.Utils.LimitedInt)__args[0];
				float bonus = (float)__args[1];
				if (wounded.IsMaxedOut)
				{
					__result = 1f;
				}
				else
				{
					float gap = wounded.MaxValue - wounded.Value;
					__result = 1f - 0.05f * gap / bonus;
				}
				return false;
			}
			/// <summary>
			/// Fixed spawn counts per item type; any type not listed spawns 0.
			/// </summary>
			public static bool ConsumibleSpawnCountByType(object[] __args, ref int __result)
			{
				if (!Localizer.Ranked)
					return true;
				try {
					ConsumibleItems type = (ConsumibleItems)__args[0];
					switch (type)
					{
						case ConsumibleItems.Battery:
							__result = 4;
							break;
						case ConsumibleItems.Bandana:
							__result = 1;
							break;
						case ConsumibleItems.Tape:
							__result = 2;
							break;
						case ConsumibleItems.Radio:
							__result = 1;
							break;
						case ConsumibleItems.PlayingCards:
							__result = 1;
							break;
						case ConsumibleItems.Lockpick:
							__result = 2;
							break;
						case ConsumibleItems.DirtyWrench:
							__result = 2;
							break;
						default:
							__result = 0;
							break;
					}
					return false;
				}catch (Exception e) {
					Melon.Instance.LoggerInstance.Error(e);
					return true;
				}
			}
			public static bool FinalePickCount(ref int __result)
			{
				if (!Localizer.Ranked)
					return true;
				try {
					// Each survivor lost lowers the count by one. For example, 4 initial survivors
					// with 1 dead gives 4 × 2 - 1 = 7.
					int survivorsDead = StageScript.Instance.InitialSurvivorCount - StageScript.Instance.CurrentSurvivorCount;
					__result = StageScript.Instance.InitialSurvivorCount * 2 - survivorsDead;
					return false;
				}catch (Exception e) {
					Melon.Instance.LoggerInstance.Error(e);
					return true;
				}
			}
			public static bool FinaleSpawnCount(object[] __args, ref int __result)
			{
				if (!Localizer.Ranked)
					return true;
				try {
					int survivorsDead = StageScript.Instance.InitialSurvivorCount - StageScript.Instance.CurrentSurvivorCount;
					int itemsRequired = (int)__args[0];
					// The same rule is applied to the passed required count: 6 required with 2
					// dead gives 6 × 2 - 2 = 10.
					__result = itemsRequired * 2 - survivorsDead;
					return false;
				}catch (Exception e) {
					Melon.Instance.LoggerInstance.Error(e);
					return true;
				}
			}
			public static bool Goals_BookSpawnCount(object[] __args, ref int __result)
			{
				if (!Localizer.Ranked)
					return true;
				try {
					// One book per survivor.
					int survivorCount = (int)__args[0];
					__result = survivorCount;
					return false;
				}catch (Exception e) {
					Melon.Instance.LoggerInstance.Error(e);
					return true;
				}
			}
			public static bool Goals_RitualItemsRequired(object[] __args, ref int __result)
			{
				if (!Localizer.Ranked)
					return true;
				try {
					// A fixed 6 whatever the arguments.
					__result = 6;
					return false;
				}catch (Exception e) {
					Melon.Instance.LoggerInstance.Error(e);
					return true;
				}
			}
			public static bool Goals_RitualItemsSpawnCount(object[] __args, ref int __result)
			{
				if (!Localizer.Ranked)
					return true;
				try {
					__result = 6;
					return false;
				}catch (Exception e) {
					Melon.Instance.LoggerInstance.Error(e);
					return true;
				}
			}
			/// <summary>
			/// Only Versus is changed here. It writes 2 into the third argument when there is one
			/// survivor and 4 otherwise, writes 2 into the fourth, and returns 8.
			/// </summary>
			public static bool GoalSpawnCount(object[] __args, ref int __result)
			{
				if (!Localizer.Ranked)
					return true;
				try {
					int survivorCount = (int)__args[0];
					GameModes gameMode = (GameModes)__args[1];
					if (gameMode != GameModes.Versus)
						return true;
					__args[2] = survivorCount == 1 ? 2 : 4;
					__args[3] = 2;
					__result = 8;
					return false;
				}catch (Exception e) {
					Melon.Instance.LoggerInstance.Error(e);
					return true;
				}
			}
			/// <summary>
			/// Versus only: the monster's base endurance is 5.
			/// </summary>
			public static bool MonsterBaseEndurance(ref float __result)
			{
				if (StageScript.Instance.GameMode != GameModes.Versus)
					return true;
				__result = 5f;
				return false;
			}
			public static bool MonsterEnduranceGainOnFlashAmount(ref float __result)
			{
				if (StageScript.Instance.GameMode != GameModes.Versus)
					return true;
				// The gain grows with the number of living survivors. With 4 alive it is 10 / (30
				// - 3 × 10/3) = 10 / 20 = 0.5, and with 1 alive it is 10 / 30 ≈ 0.333.
				__result = 10f / (30f - (StageScript.Instance.AliveSurvivorsCount - 1) * (10f / 3f));
				return false;
			}
			/// <summary>
			/// Rewrites the ref argument to the living survivor count and then lets the original
			/// run with it.
			/// </summary>
			public static bool MonsterSkillCooldownFactor(ref int numberOfSurvivors)
			{
				if (StageScript.Instance.GameMode != GameModes.Versus)
					return true;
				numberOfSurvivors = StageScript.Instance.AliveSurvivorsCount;
				return true;
			}
		}
	}
}
