/*
 * Turns the local player's match score into a skull change for the rank, returned as points in
 * Rank's 25-per-skull units. The stored rank is shifted down by 1000 and split by Rank.Calculate
 * into rank and pips. Four categories, each capped at 4, are summed to a total of 0–16 and
 * compared with three targets from that rank's table row. The creature and investigator sides use
 * separate target tables and categories, and both cap the gain so pips never pass the rank's
 * threshold.
 */
using System;
using System.Linq;
using System.Reflection;
using MelonLoader;
using UnityEngine;

namespace Competitive
{
	public static class Emblems
	{
        #region Variables
        /// <summary>
        /// Indexed by rank 0–20, each row holding three point targets; a -1 or 0 target is always
        /// met because points never drop below 0, so at ranks 16–20 the first target cannot be
        /// missed.
        /// </summary>
        private static int[][] InvestigatorTargets = new int[][] { new int[] { -1, -1, -1 }, new int[] { 9, -1, -1 }, new int[] { 9, 13, 16 }, new int[] { 9, 13, 16 }, new int[] { 9, 13, 16 }, new int[] { 8, 12, 15 }, new int[] { 8, 12, 15 }, new int[] { 8, 12, 15 }, new int[] { 8, 12, 15 }, new int[] { 7, 11, 15 }, new int[] { 7, 11, 15 }, new int[] { 7, 11, 15 }, new int[] { 7, 11, 15 }, new int[] { 6, 10, 14 }, new int[] { 6, 10, 14 }, new int[] { 6, 10, 14 }, new int[] { 0, 10, 14 }, new int[] { 0, 9, 14 }, new int[] { 0, 9, 14 }, new int[] { 0, 9, 14 }, new int[] { 0, 9, 14 } };
        /// <summary>
        /// Same layout as the investigator table, with slightly lower targets at several ranks.
        /// </summary>
        private static int[][] CreatureTargets = new int[][] { new int[] { -1, -1, -1 }, new int[] { 9, -1, -1 }, new int[] { 9, 12, 15 }, new int[] { 9, 12, 15 }, new int[] { 9, 12, 15 }, new int[] { 8, 11, 14 }, new int[] { 8, 11, 14 }, new int[] { 8, 11, 14 }, new int[] { 8, 11, 14 }, new int[] { 7, 10, 14 }, new int[] { 7, 10, 14 }, new int[] { 7, 10, 14 }, new int[] { 7, 10, 14 }, new int[] { 6, 10, 14 }, new int[] { 6, 10, 14 }, new int[] { 6, 10, 14 }, new int[] { 0, 10, 14 }, new int[] { 0, 9, 14 }, new int[] { 0, 9, 14 }, new int[] { 0, 9, 14 }, new int[] { 0, 9, 14 } };
        public static int MonsterFlashes = 0;
        #endregion
        #region Methods
        public static int Calculate(Scoring matchScore)
        {
            int rank, pips, gained, points = 0;
            // Starts at -1 so meeting no target loses a skull; each met target adds one, giving a
            // range of -1 to 2.
            gained = -1;
            // Matches with at most one survivor, or while Global.IsInvalid is set, leave the rank
            // unchanged.
            if (Global.IsInvalid || matchScore.Survivors.Count <= 1) return 0;
            Scoring.MonsterScore monster = matchScore.GetLocalFullScore() as Scoring.MonsterScore;
            if (monster != null)
            {
                rank = Rank.Calculate(monster.Rank - 1000)[0];
                pips = Rank.Calculate(monster.Rank - 1000)[1];
                int survivors_caught = monster.SurvivorsCaught;
                int survivors_crazed = monster.SurvivorsCrazed;
                int survivors_killed = monster.SurvivorsKilled;
                int traps_set_off = monster.TrapsSetOff;
                Melon.Instance.LoggerInstance.Msg($"Current Rank    : Rank {rank}");
                Melon.Instance.LoggerInstance.Msg($"Current Skulls  : {pips} / {Rank.Thresholds[rank]}");
                Melon.Instance.LoggerInstance.Msg($"Thresholds      : {CreatureTargets[rank][0]} - {CreatureTargets[rank][1]} - {CreatureTargets[rank][2]}");
                Melon.Instance.LoggerInstance.Msg($"Survivors Caught: {survivors_caught} / 4");
                Melon.Instance.LoggerInstance.Msg($"Survivor Screams: {survivors_crazed} / 4");
                Melon.Instance.LoggerInstance.Msg($"Survivors Killed: {survivors_killed} / 4");
                Melon.Instance.LoggerInstance.Msg($"Traps Triggered : {traps_set_off} / 4");
                Melon.Instance.LoggerInstance.Msg($"Gained Skulls   : {gained}");
                // Each category is clamped to 0–4 before summing, so no single stat can carry the
                // total.
                points += Math.Min(Math.Max(monster.SurvivorsCaught, 0), 4);
                points += Math.Min(Math.Max(monster.SurvivorsCrazed, 0), 4);
                points += Math.Min(Math.Max(monster.SurvivorsKilled, 0), 4);
                points += Math.Min(Math.Max(monster.TrapsSetOff, 0), 4);
                Melon.Instance.LoggerInstance.Msg($"Emblem Points: {points}");
                // Example at rank 10 (targets 7, 10, 14): 11 points meets two targets, so gained
                // ends at 1 and 25 is returned.
                if (points >= CreatureTargets[rank][0]) gained++;
                if (points >= CreatureTargets[rank][1]) gained++;
                if (points >= CreatureTargets[rank][2]) gained++;
                // Caps the gain at the rank's threshold: rank 10 allows 5, so 4 pips with a gain
                // of 2 becomes a gain of 1.
                if (pips + gained > Rank.Thresholds[rank]) gained = Rank.Thresholds[rank] - pips;
                Melon.Instance.LoggerInstance.Msg($"Gained {gained} Skulls.");
                // Returned in the same 25-point units that Rank.Calculate consumes, so a gain of
                // -1 gives -25.
                return gained * 25;
            }
            Scoring.SurvivorScore survivor = matchScore.GetLocalFullScore() as Scoring.SurvivorScore;
            if (survivor != null)
            {
                rank = Rank.Calculate(survivor.Rank - 1000)[0];
                pips = Rank.Calculate(survivor.Rank - 1000)[1];
                // monsterFlashes is private on SurvivorScore, so it is read by reflection and
                // unboxed as an int.
                FieldInfo flashes_field = typeof(Scoring.SurvivorScore).GetField("monsterFlashes", BindingFlags.NonPublic | BindingFlags.Instance);
                int flashes = Mathf.Clamp((int)flashes_field.GetValue(survivor), 0, 4);
                int saves = Math.Min(Math.Max(survivor.PartnersSaved, 0), 4);
                // Surviving counts as a full 4 points; anything else scores 0.
                int survival = (survivor.Survived) ? 4 : 0;
                // Tapes, special goals and broken sigils share one 0–4 cap rather than getting 4
                // each.
                int clues = Math.Min(Math.Max(survivor.PickedUpTapes + survivor.SpecialGoals + survivor.BrokenSigils, 0), 4);
                points += clues;
                points += flashes;
                points += saves;
                points += survival;
                if (points >= InvestigatorTargets[rank][0]) gained++;
                if (points >= InvestigatorTargets[rank][1]) gained++;
                if (points >= InvestigatorTargets[rank][2]) gained++;
                if (pips + gained > Rank.Thresholds[rank]) gained = Rank.Thresholds[rank] - pips;
                Melon.Instance.LoggerInstance.Msg($"Current Rank  : Rank {rank}");
                Melon.Instance.LoggerInstance.Msg($"Current Skulls: {pips} / {Rank.Thresholds[rank]}");
                Melon.Instance.LoggerInstance.Msg($"Thresholds    : {InvestigatorTargets[rank][0]} - {InvestigatorTargets[rank][1]} - {InvestigatorTargets[rank][2]}");
                Melon.Instance.LoggerInstance.Msg($"Clues         : {clues} / 4");
                Melon.Instance.LoggerInstance.Msg($"Flashes       : {flashes} / 4");
                Melon.Instance.LoggerInstance.Msg($"Saves         : {saves} / 4");
                Melon.Instance.LoggerInstance.Msg($"Survival      : {survival} / 4");
                Melon.Instance.LoggerInstance.Msg($"Gained Skulls : {gained}");
                return gained * 25;
            }
            return 0;
        }
        #endregion
    }
}
