/*
 * Replaces the rank update for Versus matches only; without a last round score or outside Versus,
 * nothing is updated. winner is 1 when this team won, -1 when it lost, and 0 when there is no
 * winner. The opposing combat rank is the monster's rank for survivors, or the mean of the
 * survivors' ranks for the monster. It is rounded and passed to EndRankedMatch.
 */
using UnityEngine;

namespace Competitive
{
	public static partial class Patches
	{
		public static class WhiteNoiseGameDataPatch
		{
			public static bool UpdateRank(object[] __args, Scoring ___lastRoundScore)
			{
				Teams team = (Teams)__args[0];
				bool shouldShowEmblemsResult = (bool)__args[1];
				bool matchReachedFinaleOrFinished = (bool)__args[2];
				bool killedPlayerThisTime = (bool)__args[3];
				if (___lastRoundScore == null)
					return false;
				if (___lastRoundScore.GameMode != GameModes.Versus)
					return false;
				float winner = 0;
				if (___lastRoundScore.WinnerTeam.HasValue)
				{
					Teams winningTeam = ___lastRoundScore.WinnerTeam.Value;
					winner = winningTeam == team ? 1 : -1;
				}
				float combatRank = 0;
				if (team == Teams.Survivors)
				{
					combatRank = ___lastRoundScore.Monster.Rank;
				}
				else
				{
					foreach (Scoring.SurvivorScore item in ___lastRoundScore.Survivors)
					{
						combatRank += item.Rank;
					}
					// For example, survivor ranks of 1200, 1400 and 1600 average to 1400.
					combatRank /= ___lastRoundScore.Survivors.Count;
				}
				PlayerProgressManager.Instance.EndRankedMatch(team, Mathf.RoundToInt(combatRank), winner, shouldShowEmblemsResult, matchReachedFinaleOrFinished, killedPlayerThisTime);
				return false;
			}
		}
	}
}
