/*
 * Changes how the bot monster pursues survivors. get_Teleport always reports false.
 * UpdateFollowSurvivorPath replaces path updates: it repaths straight to the current target, or
 * starts wandering when there is none. StartFollowSurvivor replaces the chase decision and reports
 * in __result whether a new chase began. Every new path is started through the private StartPath
 * with a fresh ABPath.
 */
using HarmonyLib;
using System.Reflection;
using Milkstone.GameServices.Networking;
using Milkstone.Utils;
using Milkstone.Logic.Buffs;
using UnityEngine;
using ObjectDetectionSystem;

namespace Competitive
{
	public static partial class Patches
	{
		public static class MonsterBotEntityMovementPatch
		{
			public static bool get_Teleport(ref bool __result)
			{
				__result = false;
				return false;
			}
			public static bool UpdateFollowSurvivorPath(MonsterBotEntityMovement __instance, ref bool ___doTeleport, SurvivorController ___targetSurvivor)
			{
				MethodInfo startWanderMethod = typeof(MonsterBotEntityMovement).GetMethod("StartWander", BindingFlags.NonPublic | BindingFlags.Instance);
				if (___targetSurvivor == null)
				{
					startWanderMethod.Invoke(__instance, new object[] { });
				}
				else
				{
					MethodInfo startPath = typeof(MonsterBotEntityMovement).GetMethod("StartPath", BindingFlags.NonPublic | BindingFlags.Instance);
					startPath.Invoke(__instance, new object[] { 
						Pathfinding.ABPath.Construct(
							__instance.Controller.transform.position,
							___targetSurvivor.transform.position,
							null
						),
						___targetSurvivor.transform.position
					});
				}
				return false;
			}
			public static bool StartFollowSurvivor(object[] __args, MonsterBotEntityMovement __instance, ref bool __result, ref Pathfinding.Path ___currentPath, ref MonsterBotEntityMovement.MonsterStates ___state, ref float ___stateStartTime, ref Vector3? ___targetPosition, ref SurvivorController ___targetSurvivor)
			{
				SurvivorController survivor = (SurvivorController)__args[0];
				bool startChase = false;
				// From calling, sprinting, stalking or waiting, a chase always starts. Any other
				// state apart from ChasingSurvivor leaves startChase false.
				switch (___state)
				{
					case MonsterBotEntityMovement.MonsterStates.Calling:
					case MonsterBotEntityMovement.MonsterStates.Sprinting:
					case MonsterBotEntityMovement.MonsterStates.Stalking:
					case MonsterBotEntityMovement.MonsterStates.Waiting:
						startChase = true;
						break;

					case MonsterBotEntityMovement.MonsterStates.ChasingSurvivor:
						// When the bot is already chasing this survivor, it reports no new chase
						// and returns before the target position is updated.
						if (___targetSurvivor == survivor)
						{
							__result = false;
							return false;
						}
						// Switch to a closer survivor with equal lives left. For example, both at
						// 2 lives, with the new one 8 units away and the current one 12, switches.
						if (survivor.Data.LivesLeft == ___targetSurvivor.Data.LivesLeft && Vector3.Distance(__instance.Controller.transform.position, survivor.transform.position) < Vector3.Distance(__instance.Controller.transform.position, ___targetSurvivor.transform.position))
							startChase = true;
						// Also switch to a survivor with fewer lives within 32 units of the
						// current target, whatever the distance to the monster.
						if (survivor.Data.LivesLeft < ___targetSurvivor.Data.LivesLeft && Vector3.Distance(survivor.transform.position, ___targetSurvivor.transform.position) < 32f)
							startChase = true;
						break;
				}

				if (startChase)
				{
					// The old path is cleared and the state time stamped before StartPath runs
					// with the new target.
					___currentPath = null;
					___state = MonsterBotEntityMovement.MonsterStates.ChasingSurvivor;
					___stateStartTime = Time.time;
					___targetSurvivor = survivor;
					MethodInfo startPath = typeof(MonsterBotEntityMovement).GetMethod("StartPath", BindingFlags.NonPublic | BindingFlags.Instance);
					startPath.Invoke(__instance, new object[] {
						Pathfinding.ABPath.Construct(
							__instance.Controller.transform.position,
							survivor.transform.position,
							null
						),
						survivor.transform.position
					});
				}
				// The target position follows the offered survivor even when no chase starts.
				___targetPosition = survivor.transform.position;
				__result = startChase;
				return false;
			}
		}
	}
}
