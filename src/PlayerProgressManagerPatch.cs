/*
 * Replaces rank and experience bookkeeping. UpdateRank computes the change from the last round's
 * scoring with Emblems.Calculate and adds it to the given rank for that team. It skips the update
 * when Global.IsInvalid is set, always reports 0 and skips the original. StartRankedMatch resets
 * the match variation and records a played match for the chosen team. IncExperience adds
 * experience and levels up while progress covers the next level, stopping at level 1000.
 */
using System.Reflection;
using Milkstone.GameServices.Networking;
using System;
using Milkstone.GameUtils.Mode;
using HarmonyLib;
using Milkstone.Logic.Shop;
using Milkstone.FX;
using Milkstone.AI;

namespace Competitive
{
	public static partial class Patches
	{
		public static class PlayerProgressManagerPatch
		{
			public static bool UpdateRank(object[] __args, ref int __result, ref int ___lastMonsterRankVariation, ref object ___monsterRank, ref int ___lastSurvivorRankVariation, ref object ___survivorRank)
			{
				try {
					int rank = (int)__args[0];
					Teams team = (Teams)__args[1];
					Type gameType = AccessTools.TypeByName("Logic.Mode.WhiteNoiseGameData");
					MethodInfo tryGetCurrentGameMethod = typeof(GameManager).GetMethod("TryGetCurrentGame").MakeGenericMethod(new Type[] { gameType });
					Type encryptedIntType = AccessTools.TypeByName("Logic.EncryptedInt");
					PropertyInfo valueProperty = encryptedIntType.GetProperty("Value");
					MethodInfo setter = valueProperty.GetSetMethod();
					object[] gameArgs = { null };
					tryGetCurrentGameMethod.Invoke(null, gameArgs);
					object gameData = gameArgs[0];
					MethodInfo lastRoundScoreGetter = gameType.GetProperty("LastRoundScore").GetGetMethod();
					Scoring scoring = (Scoring)lastRoundScoreGetter.Invoke(gameData, null);
					// Any team other than Survivors updates the monster rank.
					if (team == Teams.Survivors)
					{
						// Invalid matches leave both the rank and its last variation untouched.
						if (!Global.IsInvalid)
						{
							int result = Emblems.Calculate(scoring);
							___lastSurvivorRankVariation = result;
							// The rank is written as the passed rank plus the variation. For
							// example, 1200 and +25 store 1225.
							setter.Invoke(___survivorRank, new object[] { rank + result });
						}
					}
					else
					{
						if (!Global.IsInvalid)
						{
							int result = Emblems.Calculate(scoring);
							___lastMonsterRankVariation = result;
							setter.Invoke(___monsterRank, new object[] { rank + result });
						}
					}
					// The reported result is always 0, whatever the variation.
					__result = 0;
					return false;
				}
				catch (Exception e) {
					Melon.Instance.LoggerInstance.Error(e);
					// On error the original is still skipped, and __result is left unset.
					return false;
				}
			}
			public static bool StartRankedMatch(object[] __args, PlayerProgressManager __instance, ref int ___matchRankVariation, object ___monsterMatches, object ___survivorMatches)
			{
				Teams team = (Teams)__args[0];
				MethodInfo addMatchPlayedMethod = typeof(PlayerProgressManager).GetMethod("AddMatchPlayed", BindingFlags.NonPublic | BindingFlags.Instance);
				___matchRankVariation = 0;
				addMatchPlayedMethod.Invoke(__instance, new object[] { team == Teams.Monster ? ___monsterMatches : ___survivorMatches });
				return false;
			}
			public static bool IncExperience(object[] __args, ref bool __result, ref int ___level, ref int ___levelProgress, ref int ___previousLevel, ref int ___previousLevelProgress)
			{
				int amount = (int)__args[0];
				// The previous level and progress are saved before the amount is added.
				___previousLevelProgress = ___levelProgress;
				___previousLevel = ___level;
				___levelProgress += amount;
				bool hasLeveled = false;
				// For example, level 5 with progress 80, plus 50 with a cost of 100, gives 130.
				// That leaves level 6 with 30, and it returns true if level 6 costs more than 30.
				// At level 1000 the loop stops and the extra progress stays.
				while (___level < 1000 && ___levelProgress >= GameGlobals.GetExperienceToNextLevel(___level))
				{
					___levelProgress -= GameGlobals.GetExperienceToNextLevel(___level);
					___level++;
					hasLeveled = true;
				}
				__result = hasLeveled;
				return false;
			}
		}
	}
}
