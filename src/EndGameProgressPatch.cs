/*
 * Replaces two end-of-match screen handlers, and both return false so the screen's own versions
 * never run. Continue reads the persistent game data through reflection. It then disposes or
 * clears the game and moves to the ranked result panel, the match lobby or the main menu,
 * depending on whether the match was online and in Versus. Start rebuilds the progress display: it
 * starts the level-bar coroutine, builds a list of score lines from the local player's last round
 * score, and passes that list to the screen's private updateEvents coroutine. When no lines apply,
 * it marks events as finished instead.
 */
using System.Collections.Generic;
using System;
using HarmonyLib;
using Milkstone.GameServices.Networking;
using System.Reflection;
using Milkstone.GameUtils.Mode;
using System.Collections;

namespace Competitive
{
	public static partial class Patches
	{
		public static class EndGameProgressPatch
		{
			public static bool Continue()
			{
				// The game data types are resolved by name at run time. If a name is not found,
				// TypeByName returns null and the GetProperty calls that follow throw.
				Type gameType = AccessTools.TypeByName("Logic.Mode.WhiteNoisePersistentGameData");
				// TryGetPersistentData is generic. Closing it over the looked-up type lets it be
				// called without a compile-time reference to that type.
				MethodInfo tryGetPersistentDataMethod = typeof(GameManager).GetMethod("TryGetPersistentData").MakeGenericMethod(new Type[] { gameType });
				MethodInfo isOnlineGetter = gameType.GetProperty("IsOnline").GetGetMethod();
				MethodInfo gameModeGetter = gameType.GetProperty("GameMode").GetGetMethod();
				// This single-slot array receives the out parameter. Invoke writes the out value
				// back into args[0], which is read after the call.
				object[] args = { null };
				bool success = (bool)tryGetPersistentDataMethod.Invoke(null, args);
				object gameData = args[0];
				// When no persistent data exists, no panel switch happens, but the method still
				// returns false.
				if (success)
				{
					if ((bool)isOnlineGetter.Invoke(gameData, null))
					{
						// Online Versus goes to the ranked result panel and every other online
						// mode returns to the match lobby. Both online paths dispose the current
						// game, while the offline path clears the whole manager.
						if ((GameModes)gameModeGetter.Invoke(gameData, null) == GameModes.Versus)
						{
							GameManager.CurrentGame.Dispose();
							PanelManager.Instance.Switch("UI/Menu/RankedResult", true, true);
						}
						else
						{
							GameManager.CurrentGame.Dispose();
							PanelManager.Instance.Switch("UI/Menu/MatchLobby", true, true);
						}
					}
					else
					{
						// Offline matches clear the game manager and return to the main menu.
						GameManager.Clear();
						PanelManager.Instance.Switch("UI/Menu/MainMenu", true, true);
					}
				}
				return false;
			}
			/// <summary>
			/// ___finishedEvents is the screen's private flag. It is set to true on every path that
			/// starts no event coroutine.
			/// </summary>
			public static bool Start(EndGameProgress __instance, ref bool ___finishedEvents)
			{
				Type gameType = AccessTools.TypeByName("Logic.Mode.WhiteNoiseGameData");
				MethodInfo lastRoundScoreGetter = gameType.GetProperty("LastRoundScore").GetGetMethod();
				// These three private screen methods are reached through reflection.
				// getEventString takes a key and a point value and returns the line added to the
				// list. updateEvents and updateLevel return IEnumerators that are started as
				// coroutines on the screen.
				MethodInfo getEventStringMethod = typeof(EndGameProgress).GetMethod("getEventString", BindingFlags.NonPublic | BindingFlags.Instance);
				MethodInfo updateEventsMethod = typeof(EndGameProgress).GetMethod("updateEvents", BindingFlags.NonPublic | BindingFlags.Instance);
				MethodInfo updateLevelMethod = typeof(EndGameProgress).GetMethod("updateLevel", BindingFlags.NonPublic | BindingFlags.Instance);
				MethodInfo tryGetCurrentGameMethod = typeof(GameManager).GetMethod("TryGetCurrentGame").MakeGenericMethod(new Type[] { gameType });
				if (__instance.EventsLabel != null)
					__instance.EventsLabel.text = string.Empty;
				List<string> eventsMessages = new List<string>();
				object[] gameArgs = { null };
				// The bool result is ignored. gameData is null-checked before each use below.
				tryGetCurrentGameMethod.Invoke(null, gameArgs);
				object gameData = gameArgs[0];
				Scoring.EntityScore playerResults = null;
				if (gameData != null)
				{
					// GetLocalFullScore returns the local player's entry. It is tested further
					// down against SurvivorScore and against MonsterScore.
					playerResults = ((Scoring)lastRoundScoreGetter.Invoke(gameData, null)).GetLocalFullScore();
				}
				int currentLevelProgress = PlayerProgressManager.Instance.LevelProgress;
				int previousLevelProgress = PlayerProgressManager.Instance.PreviousLevelProgress;
				// Progress is forced to 0 at level 1000 or above, and the current and previous
				// values are checked separately. For example, previous level 999 with progress 400
				// and current level 1000 animates from 999/400 to 1000/0.
				if (PlayerProgressManager.Instance.PlayerLevel >= 1000)
					currentLevelProgress = 0;
				if (PlayerProgressManager.Instance.PreviousPlayerLevel >= 1000)
					previousLevelProgress = 0;
				__instance.EventsLabel.text = string.Empty;
				if (playerResults != null && gameData != null)
				{
					// The same scoring object is fetched again for match-wide values: the winner,
					// the game mode and the team totals.
					Scoring matchScore = (Scoring)lastRoundScoreGetter.Invoke(gameData, null);
					// The level animation goes from the previous level and progress to the current
					// ones, and starts before any event lines are built.
					__instance.StartCoroutine((IEnumerator)updateLevelMethod.Invoke(__instance, new object[] { PlayerProgressManager.Instance.PreviousPlayerLevel, previousLevelProgress, PlayerProgressManager.Instance.PlayerLevel, currentLevelProgress }));
					if (playerResults is Scoring.SurvivorScore survivorResults)
					{
						// Victory-only bonuses are 750 for the win, 500 for no lightsticks, 1000
						// for no compass, 200 for no shouts, 250 for surviving and 500 when the
						// whole team survived. The lightstick and compass bonuses are skipped in
						// classic mode.
						if (matchScore.WinnerTeam == Teams.Survivors)
						{
							eventsMessages.Add((string)getEventStringMethod.Invoke(__instance, new object[] { "ScoreVictory", 750 }));
							if (!matchScore.GameMode.IsClassic())
							{
								if (survivorResults.LightsticksThrown == 0)
									eventsMessages.Add((string)getEventStringMethod.Invoke(__instance, new object[] { "ScoreNoLightsticks", 500 }));
								if (survivorResults.CompassActivations == 0)
									eventsMessages.Add((string)getEventStringMethod.Invoke(__instance, new object[] { "ScoreNoCompass", 1000 }));
							}
							if (survivorResults.Shouts == 0)
								eventsMessages.Add((string)getEventStringMethod.Invoke(__instance, new object[] { "ScoreNoShouts", 200 }));
							if (survivorResults.Survived)
								eventsMessages.Add((string)getEventStringMethod.Invoke(__instance, new object[] { "ScoreSurvived", 250 }));
							if (matchScore.EveryoneSurvived)
								eventsMessages.Add((string)getEventStringMethod.Invoke(__instance, new object[] { "ScoreSurvivedTeam", 500 }));
						}
						// The remaining survivor lines are added whether or not the team won, each
						// only when its value is above 0. For example, 300 from own tapes plus 0
						// from special goals gives one ScoreYourClues line worth 300.
						int score = survivorResults.PickedTapesScore + survivorResults.SpecialGoalsScore;
						if (score > 0)
							eventsMessages.Add((string)getEventStringMethod.Invoke(__instance, new object[] { "ScoreYourClues", score }));
						// Team clue totals are computed against the match score, separately from
						// the player's own tapes.
						score = survivorResults.GetTeamPickedTapesScore(matchScore) + survivorResults.GetTeamSpecialGoalsScore(matchScore);
						if (score > 0)
							eventsMessages.Add((string)getEventStringMethod.Invoke(__instance, new object[] { "ScoreOtherClues", score }));
						score = survivorResults.BrokenSigilsScore;
						if (score > 0)
							eventsMessages.Add((string)getEventStringMethod.Invoke(__instance, new object[] { "ScoreYourSigils", score }));
						score = survivorResults.GetTeamBrokenSigilsScore(matchScore);
						if (score > 0)
							eventsMessages.Add((string)getEventStringMethod.Invoke(__instance, new object[] { "ScoreOtherSigils", score }));
						score = survivorResults.PickedBatteriesScore;
						if (score > 0)
							eventsMessages.Add((string)getEventStringMethod.Invoke(__instance, new object[] { "ScoreYourBatteries", score }));
						score = survivorResults.UsedConsumiblesScore;
						if (score > 0)
							eventsMessages.Add((string)getEventStringMethod.Invoke(__instance, new object[] { "ScoreYourItems", score }));
						score = survivorResults.MonsterFlashesScore;
						if (score > 0)
							eventsMessages.Add((string)getEventStringMethod.Invoke(__instance, new object[] { "ScoreMonsterStuns", score }));
						score = survivorResults.PartnersSavedScore;
						if (score > 0)
							eventsMessages.Add((string)getEventStringMethod.Invoke(__instance, new object[] { "ScoreSurvivorsSaved", score }));
						score = survivorResults.DisabledTotemScore;
						if (score > 0)
							eventsMessages.Add((string)getEventStringMethod.Invoke(__instance, new object[] { "ScoreTotemsDisabled", score }));
					}
					// On the monster side, the victory line needs a monster win, and first-attempt
					// kills are listed only in classic mode. Every other line needs a positive
					// value.
					if (playerResults is Scoring.MonsterScore monsterResults)
					{
						if (matchScore.WinnerTeam == Teams.Monster)
							eventsMessages.Add((string)getEventStringMethod.Invoke(__instance, new object[] { "ScoreVictory", 750 }));
						int score = monsterResults.TotemsScore;
						if (score > 0)
							eventsMessages.Add((string)getEventStringMethod.Invoke(__instance, new object[] { "ScoreTotems", score }));
						score = monsterResults.SurvivorsKilledScore;
						if (score > 0)
							eventsMessages.Add((string)getEventStringMethod.Invoke(__instance, new object[] { "ScoreSurvivorsKilled", score }));
						if (matchScore.GameMode.IsClassic())
						{
							score = monsterResults.SurvivorsKilledFirstAttemptScore;
							if (score > 0)
								eventsMessages.Add((string)getEventStringMethod.Invoke(__instance, new object[] { "ScoreSurvivorsKilledFirstAttempt", score }));
						}
						score = monsterResults.SurvivorsCaughtScore;
						if (score > 0)
							eventsMessages.Add((string)getEventStringMethod.Invoke(__instance, new object[] { "ScoreSurvivorsCaught", score }));
						score = monsterResults.SurvivorsCrazedScore;
						if (score > 0)
							eventsMessages.Add((string)getEventStringMethod.Invoke(__instance, new object[] { "ScoreSurvivorsCrazed", score }));
						score = monsterResults.TrapsSetOffScore;
						if (score > 0)
							eventsMessages.Add((string)getEventStringMethod.Invoke(__instance, new object[] { "ScoreTrapsSetOff", score }));
					}
					// With no lines, the events coroutine is not started, so the flag is set here
					// instead.
					if (eventsMessages.Count > 0)
					{
						__instance.StartCoroutine((IEnumerator)updateEventsMethod.Invoke(__instance, new object[] { eventsMessages }));
					}
					else
					{
						___finishedEvents = true;
					}
				}
				else
				{
					// Without a score, no event lines are built. The level bar is started from the
					// current level and raw progress to the current level and clamped progress, so
					// no level change is shown.
					___finishedEvents = true;
					__instance.StartCoroutine((IEnumerator)updateLevelMethod.Invoke(__instance, new object[] { PlayerProgressManager.Instance.PlayerLevel, PlayerProgressManager.Instance.LevelProgress, PlayerProgressManager.Instance.PlayerLevel, currentLevelProgress }));
				}
				// Returning false skips the screen's own Start.
				return false;
			}
		}
	}
}
