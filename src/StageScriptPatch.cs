/*
 * StartGame resets the bot AI and decides whether the match counts for rank. It sets
 * Global.IsInvalid for a bot monster, a single initial survivor, or fewer than two human
 * survivors. In Versus, Update invalidates a match whose bot monster has cleared no goals and
 * hides other survivors' ghosts. For a local monster it also outlines totems, uncleared goals and
 * unpicked finale keys.
 */
using Milkstone.GameServices.Networking;
using UnityEngine;
using Milkstone.FX;

namespace Competitive
{
	public static partial class Patches
	{
		public static class StageScriptPatch
        {
			public static void StartGame(StageScript __instance)
			{
				AI.Reset();
				// The flag is reset first so that only this match's conditions decide it.
				Global.IsInvalid = false;
				if (__instance.Monster.IsBot)
					Global.IsInvalid = true;
				if (__instance.InitialSurvivorCount == 1)
					Global.IsInvalid = true;
				int players = 0;
				foreach (SurvivorController survivor in __instance.Survivors)
				{
					players += survivor.IsBot ? 0 : 1;
				}
				if (players < 2)
					Global.IsInvalid = true;
			}
			public static void Update()
			{
				if (StageScript.Instance.GameMode != GameModes.Versus)
					return;
				// This is checked every frame, so a bot monster with no cleared goals sets the
				// flag again.
				if (StageScript.Instance.Monster.IsBot && StageScript.Instance.ClearedGoals < 1)
					Global.IsInvalid = true;
				MonsterController monsterController = StageScript.Instance.LocalCharacter as MonsterController;
				SurvivorController survivorController = StageScript.Instance.LocalCharacter as SurvivorController;
				foreach (SurvivorController survivor in StageScript.Instance.Survivors)
				{
					if (survivor.Data.IsGhost)
					{
						// The local survivor's own ghost is not hidden.
						if (survivorController != null && survivor == survivorController)
							continue;
						// Ghost renderers are disabled every frame, and nothing here enables them
						// again.
						Renderer[] renderers = survivor.gameObject.GetComponentsInChildren<Renderer>();
						foreach (Renderer renderer in renderers)
						{
							renderer.enabled = false;
						}
					}
				}
				if (monsterController != null)
				{
					if (monsterController.Data.HighlightingDisabled)
						return;
					foreach (Totem totem in StageScript.Instance.Totems)
					{
						float distance = Vector3.Distance(totem.transform.position, monsterController.transform.position);
						// Totems within 5 units of the monster, and totems currently detecting a
						// survivor, are not outlined by this loop.
						if (distance < 5 || totem.DetectedSurvivors.Count > 0)
						{
							continue;
						}
						totem.GetComponentInChildren<HighlighterHelper>().ConstantOn(new Color(0, 1, 0.25f), 0.001f);
					}
					foreach (GoalInstance goal in StageScript.Instance.Goals)
					{
						if (goal.IsCleared)
							continue;
						goal.GetComponentInChildren<HighlighterHelper>().ConstantOn(new Color(1, 1, 1), 0.001f);
					}
					foreach (FinaleKeyInstance key in StageScript.Instance.FinaleKeys)
					{
						if (key.IsPicked)
							continue;
						key.GetComponentInChildren<HighlighterHelper>().ConstantOn(new Color(1, 1, 1), 0.001f);
					}
				}
			}
		}
	}
}
