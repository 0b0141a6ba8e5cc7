/*
 * Drives survivor bots as a squad led by one bot. AI.Leader is the first living bot to ask for a
 * path, replaced by a living bot when the leader dies; the other bots join AI.Followers.
 * CreatureSeen is shared by every bot, so once one bot sees danger they all flee until no bot is
 * within 24 units of the monster. GetNextBotPath tries these choices in order: rescue a caught
 * survivor, have the leader charge the monster, flee, take finale keys, send the leader to the
 * nearest goal, or follow the leader. Interact keeps bots off objects that others are taking.
 * SurvivorData_CurrentMonsterVisibility hides the monster from the leader while it charges.
 */
using UnityEngine;
using HarmonyLib;
using Milkstone.Utils;
using System.Collections.Generic;
using System.Reflection;
using Milkstone.Logic.Buffs;
using DG.Tweening.Core.Easing;
using DG.Tweening;
using Pathfinding.Nodes;
using System;

namespace Competitive
{
	public static partial class Patches
	{
		public static class SurvivorBotEntityMovementPatch
		{
			/// <summary>
			/// This flag is static and shared by all bots. GetNextBotPath sets it when a bot sees
			/// danger and clears it once no bot is within 24 units of the monster.
			/// </summary>
			public static bool CreatureSeen = false;
			public static bool SurvivorData_CurrentMonsterVisibility(SurvivorData __instance, ref float __result)
			{
				if (!__instance.Controller.IsBot)
					return true;
				// For the leader within 16 units of a monster that is neither losing endurance nor
				// flashed, visibility reads 0. That stops the visibility test in GetNextBotPath
				// and Interact from making the leader flee or refuse a pickup.
				if (__instance.Controller == AI.Leader && !StageScript.Instance.Monster.Data.IsLosingEndurance && !StageScript.Instance.Monster.Data.IsFlashed && Vector3.Distance(__instance.Controller.transform.position, StageScript.Instance.Monster.transform.position) < 16) {
					__result = 0;
					return false;
				}
				return true;
			}
			public static bool Interact(SurvivorBotEntityMovement __instance, ref bool __result)
			{
				// For a non-consumable object outside the finale, the bot always interacts. In the
				// finale it refuses when another bot targets that object or is opening it as a
				// finale key.
				if (__instance.Controller.Body.InteractableObject != null && __instance.Controller.Body.InteractableObject.GetComponent<PickableConsumible>() == null) {
					if (StageScript.Instance.IsFinale) {
						List<GameObject> keyGoals = new List<GameObject>();
						FieldInfo targetGoalField = typeof(SurvivorBotEntityMovement).GetField("targetGoal", BindingFlags.NonPublic | BindingFlags.Instance);
						// Only other bots are checked, and human survivors' targets are never
						// read.
						foreach (SurvivorController survivor in StageScript.Instance.Survivors) {
							if (!survivor.IsBot)
								continue;
							if (survivor == __instance.Controller)
								continue;
							// targetGoal is private and is read through reflection from each bot's
							// movement. The cast expects every bot's Movement to be a
							// SurvivorBotEntityMovement.
							GameObject survivorTargetGoal = (GameObject)targetGoalField.GetValue((SurvivorBotEntityMovement)survivor.Movement);
							if (survivorTargetGoal == null)
								continue;
							if (__instance.Controller.Body.InteractableObject == survivorTargetGoal)
								keyGoals.Add(survivorTargetGoal);
							if (survivor.Data.FinaleKeyBeingOpened == null)
								continue;
							if (__instance.Controller.Body.InteractableObject == survivor.Data.FinaleKeyBeingOpened.gameObject)
								keyGoals.Add(survivor.Data.FinaleKeyBeingOpened.gameObject);
						}
						if (keyGoals.Contains(__instance.Controller.Body.InteractableObject)) {
							__result = false;
							return false;
						}else {
							__result = true;
							return false;
						}
					}else {
						__result = true;
						return false;
					}			
				}
				// For a consumable, the bot refuses when it already holds an item, when another
				// survivor is picking up this same item, or while the monster is visible to it.
				if (__instance.Controller.Body.InteractableObject?.GetComponent<PickableConsumible>() != null) {
					if (__instance.Controller.Data.CurrentConsumibleItem.HasValue) {
						__result = false;
						return false;
					}
					foreach (SurvivorController other in StageScript.Instance.Survivors) {
						if (other.Data.ConsumibleBeingPicked != null && other.Data.ConsumibleBeingPicked.gameObject == __instance.Controller.Body.InteractableObject.GetComponent<PickableConsumible>().gameObject && other != __instance.Controller) {
							__result = false;
							return false;
						}
					}
					if (__instance.Controller.Data.CurrentMonsterVisibility > 0) {
						__result = false;
						return false;
					}
					__result = true;
					return false;
				}
				// With no interactable object, the bot never interacts.
				__result = false;
				return false;
			}
			public static bool GetNextBotPath(object[] __args, SurvivorBotEntityMovement __instance, ref Pathfinding.Path __result, ref bool ___sprint, ref SurvivorBotEntityMovement.SurvivorStates ___state, ref GameObject ___targetGoal)
			{
				try {
					// Every branch returns its path through __result and sets the state and the
					// first two arguments. The sprint flag and the second argument are cleared
					// first, so a branch sets only what it needs.
					___sprint = false;
					__args[1] = null;
					// Ghost bots keep the original path logic.
					if (__instance.Controller.Data.IsGhost) {
						return true;
					}
					if (AI.Leader == null && __instance.Controller.Data.IsAlive) {
						AI.Leader = __instance.Controller;
					}
					if (AI.Followers == null)
						AI.Followers = new List<SurvivorController>();
					// When the leader has died, a living bot takes over and is removed from the
					// followers first.
					if (__instance.Controller != AI.Leader && __instance.Controller.Data.IsAlive && !AI.Leader.Data.IsAlive) {
						AI.Followers.Remove(__instance.Controller);
						AI.Leader = __instance.Controller;
					}
					// Adds this bot to the followers once, and never adds the current leader.
					bool found = false;
					foreach (SurvivorController survivor in AI.Followers) {
						if (survivor != AI.Leader && __instance.Controller == survivor)
							found = true;
					}
					if (!found && __instance.Controller != AI.Leader)
						AI.Followers.Add(__instance.Controller);
					// Rescue: while the monster is catching another survivor who still has lives,
					// a bot within 32 units sprints at the monster. For example, a bot 20 units
					// away charges when the caught survivor has 1 life left and does not at 0.
					if (StageScript.Instance.Monster.Data.State == MonsterData.MonsterStates.CatchingSurvivor) {
						if (StageScript.Instance.Monster.Data.CaughtSurvivor != __instance.Controller.Data) {
							if (StageScript.Instance.Monster.Data.CaughtSurvivor.LivesLeft > 0) {
								float distance = Vector3.Distance(__instance.Controller.transform.position, StageScript.Instance.Monster.transform.position);
								if (distance <= 32) {
									___sprint = true;
									__args[0] = 1f;
									__args[1] = StageScript.Instance.Monster.transform.position;
									___state = SurvivorBotEntityMovement.SurvivorStates.MovingTowardsPoint;
									___targetGoal = StageScript.Instance.Monster.gameObject;
									__result = Pathfinding.ABPath.Construct(__instance.Controller.transform.position, StageScript.Instance.Monster.transform.position, null);
									return false;
								}
							}
						}
					}
					// The shared flag is cleared when no bot is within 24 units of the monster;
					// human survivors do not count.
					if (CreatureSeen) {
						List<SurvivorController> near = new List<SurvivorController>();
						foreach (SurvivorController survivor in StageScript.Instance.Survivors) {
							if (!survivor.IsBot)
								continue;
							if (Vector3.Distance(survivor.transform.position, StageScript.Instance.Monster.transform.position) < 24) {
								near.Add(survivor);
							}
						}
						if (near.Count == 0)
							CreatureSeen = false;
					}
					// While the flag is set and the monster is neither catching nor teleporting,
					// every bot sprints. The leader charges the monster when it is within 14 units
					// and the monster is not losing endurance, flashed or dizzy-immune; its own
					// visibility is zeroed first. Every other bot flees.
					if (CreatureSeen && !StageScript.Instance.Monster.Data.IsCatchingOrTeleporting) {
						___sprint = true;
						if (__instance.Controller == AI.Leader && !StageScript.Instance.Monster.Data.IsLosingEndurance && !StageScript.Instance.Monster.Data.IsFlashed && !StageScript.Instance.Monster.Data.HasDizzyImmunity && Vector3.Distance(__instance.Controller.transform.position, StageScript.Instance.Monster.transform.position) < 14) {
							__instance.Controller.Data.CurrentMonsterVisibility = 0;
							__args[0] = 0.5f;
							__args[1] = StageScript.Instance.Monster.transform.position;
							___state = SurvivorBotEntityMovement.SurvivorStates.MovingTowardsPoint;
							___targetGoal = StageScript.Instance.Monster.gameObject;
							__result = Pathfinding.ABPath.Construct(__instance.Controller.transform.position, StageScript.Instance.Monster.transform.position, null);
							return false;
						}
						Pathfinding.FleePath bestOption = null;
						// Builds 100 flee paths away from the monster and keeps the one whose end
						// point is farthest from it. The first path seeds the comparison, and only
						// a strictly farther end replaces the best.
						for (int i = 0; i < 100; i++) {
							Pathfinding.FleePath current = Pathfinding.FleePath.Construct(__instance.Controller.transform.position, StageScript.Instance.Monster.transform.position, 500000);
							if (bestOption == null)
								bestOption = current;
							if (Vector3.Distance(StageScript.Instance.Monster.transform.position, current.endPoint) > Vector3.Distance(StageScript.Instance.Monster.transform.position, bestOption.endPoint)) {
								bestOption = current;
							}
						}
						__args[0] = 10f;
						__args[1] = null;
						___state = SurvivorBotEntityMovement.SurvivorStates.Fleeing;
						__result = bestOption;
						return false;
					}
					// Danger means the monster is visible to this bot, or within 20 units while it
					// is losing endurance, flashed, lit by a flashlight, dizzy, under direct light
					// or placing a totem. Because && binds tighter than ||, each distance check
					// pairs with the condition just before it.
					if (
						__instance.Controller.Data.CurrentMonsterVisibility > 0 ||
						StageScript.Instance.Monster.Data.IsLosingEndurance &&
						Vector3.Distance(__instance.Controller.transform.position, StageScript.Instance.Monster.transform.position) < 20 ||
						StageScript.Instance.Monster.Data.IsFlashed && Vector3.Distance(__instance.Controller.transform.position, StageScript.Instance.Monster.transform.position) < 20 ||
						StageScript.Instance.Monster.Data.FlashlightVisibility > 0 && Vector3.Distance(__instance.Controller.transform.position, StageScript.Instance.Monster.transform.position) < 20 ||
						StageScript.Instance.Monster.Data.IsDizzy && Vector3.Distance(__instance.Controller.transform.position, StageScript.Instance.Monster.transform.position) < 20 ||
						StageScript.Instance.Monster.Data.UnderDirectLight && Vector3.Distance(__instance.Controller.transform.position, StageScript.Instance.Monster.transform.position) < 20 ||
						StageScript.Instance.Monster.Data.TotemBeingPlaced && Vector3.Distance(__instance.Controller.transform.position, StageScript.Instance.Monster.transform.position) < 20
					) {
						// Setting the shared flag makes every bot take the flee branch above on
						// its next request.
						CreatureSeen = true;
						Pathfinding.FleePath bestOption = null;
						for (int i = 0; i < 100; i++) {
							Pathfinding.FleePath current = Pathfinding.FleePath.Construct(__instance.Controller.transform.position, StageScript.Instance.Monster.transform.position, 500000);
							if (bestOption == null)
								bestOption = current;
							if (Vector3.Distance(StageScript.Instance.Monster.transform.position, current.endPoint) > Vector3.Distance(StageScript.Instance.Monster.transform.position, bestOption.endPoint)) {
								bestOption = current;
							}
						}
						___sprint = true;
						__args[0] = 10f;
						__args[1] = null;
						___state = SurvivorBotEntityMovement.SurvivorStates.Fleeing;
						__result = bestOption;
						return false;
					}
					// In the finale, any bot, not only the leader, heads to the first finale key
					// that is present, unpicked and not targeted by another bot.
					if (StageScript.Instance.IsFinale) {
						List<GameObject> openingKeyGoals = new List<GameObject>();
						FieldInfo targetGoalField = typeof(SurvivorBotEntityMovement).GetField("targetGoal", BindingFlags.NonPublic | BindingFlags.Instance);
						foreach (SurvivorController survivor in StageScript.Instance.Survivors) {
							if (!survivor.IsBot)
								continue;
							if (survivor == __instance.Controller)
								continue;
							GameObject survivorTargetGoal = (GameObject)targetGoalField.GetValue((SurvivorBotEntityMovement)survivor.Movement);
							if (survivorTargetGoal == null)
								continue;
							openingKeyGoals.Add(survivorTargetGoal);
						}
						foreach (FinaleKeyInstance key in StageScript.Instance.FinaleKeys) {
							if (key == null)
								continue;
							if (key.IsPicked)
								continue;
							if (openingKeyGoals.Contains(key.gameObject))
								continue;
							GameObject goalGameObject = key.gameObject;
							__args[0] = 1f;
							__args[1] = goalGameObject.transform.position;
							___state = SurvivorBotEntityMovement.SurvivorStates.MovingTowardsGoal;
							___targetGoal = goalGameObject;
							__result = Pathfinding.ABPath.Construct(__instance.Controller.transform.position, goalGameObject.transform.position, null);
							return false;
						}
					}
					// Otherwise only the leader goes to the nearest bot goal.
					GameObject nearestBotGoal = StageScript.Instance.GetNearestBotGoal(__instance.Controller.transform.position);
					if (__instance.Controller == AI.Leader && nearestBotGoal != null) {
						__args[0] = 1f;
						__args[1] = nearestBotGoal.transform.position;
						___state = SurvivorBotEntityMovement.SurvivorStates.MovingTowardsGoal;
						___targetGoal = nearestBotGoal;
						__result = Pathfinding.ABPath.Construct(__instance.Controller.transform.position, nearestBotGoal.transform.position, null);
						return false;
					}
					// Followers, and the leader when no goal remains, move to the leader's
					// position. They sprint when more than 10 units away; for example, 12 units
					// sprints and 8 walks.
					__args[0] = 1f;
					__args[1] = AI.Leader.gameObject.transform.position;
					___state = SurvivorBotEntityMovement.SurvivorStates.Following;
					___sprint = Vector3.Distance(__instance.Controller.transform.position, AI.Leader.gameObject.transform.position) > 10;
					__result = Pathfinding.ABPath.Construct(__instance.Controller.transform.position, AI.Leader.transform.position, null);
					return false;
				}catch (Exception e) {
					// On error the original path logic runs.
					Melon.Instance.LoggerInstance.Error(e);
					return true;
				}
			}
		}
	}
}
