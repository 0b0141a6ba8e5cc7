/*
 * Rebalances the monster for Versus. MonsterDataPrefix forces the stage difficulty to VeryHigh,
 * MonsterData sets the endurance max to 4 and fills it, and SetAutoBalanceBoost is blocked.
 * StartPlaceTotem stops a bot monster from placing a totem while any survivor is within 24 units
 * or while it is losing endurance. Teleported sends a bot monster in the finale after the living
 * survivor nearest the portal. CreatePerks rebuilds the monster and totem perk lists with tuned or
 * replaced perks and adds a 1.1 multiplier buff to invisibility recovery.
 */
using Pathfinding.Nodes;
using System;
using HarmonyLib;
using Milkstone.GameServices.Networking;
using Milkstone.Logic.Buffs;
using System.Reflection;
using System.Collections.Generic;
using Logic.Perks.Totems;
using Logic.Perks;
using Milkstone.Logic.Shop;
using DG.Tweening.Core;
using UnityEngine;

namespace Competitive
{
	public static partial class Patches
	{
		public static class MonsterDataPatch
        {
			public static void MonsterDataPrefix()
			{
				if (StageScript.Instance.GameMode != GameModes.Versus)
					return;
				// The private difficulty field is set through reflection on every call in Versus.
				FieldInfo difficultyField = typeof(StageScript).GetField("difficulty", BindingFlags.NonPublic | BindingFlags.Instance);
				difficultyField.SetValue(StageScript.Instance, AIDifficulties.VeryHigh);
			}
			public static bool StartPlaceTotem(MonsterData __instance)
			{
				// A human-controlled monster always gets the original. For a bot, the return value
				// decides whether the original runs.
				if (!__instance.Controller.IsBot)
					return true;
				bool doTotems = true;
				// The loop keeps going after a match, so any single survivor within 24 units
				// cancels the placement.
				foreach (SurvivorController survivor in StageScript.Instance.Survivors)
				{
					if (Vector3.Distance(survivor.transform.position, __instance.Controller.transform.position) <= 24)
					{
						doTotems = false;
					}
				}
				if (__instance.IsLosingEndurance)
					doTotems = false;
				return doTotems;
			}
			public static void Teleported(object[] __args)
			{
				MonsterData.TeleportReason reason = (MonsterData.TeleportReason)__args[0];
				// Summoned teleports are ignored. A retarget also needs the finale, a local
				// survivor and a bot monster.
				if (reason == global::MonsterData.TeleportReason.Summoned)
					return;
				if (!StageScript.Instance.IsFinale)
					return;
				if (!(StageScript.Instance.LocalCharacter is SurvivorController local))
					return;
				if (!StageScript.Instance.Monster.IsBot)
					return;
				MonsterBotEntityMovement asBotMovement = StageScript.Instance.Monster.Movement as MonsterBotEntityMovement;
				if (asBotMovement != null)
				{
					try
					{
						// Dead survivors are skipped. The first living one seeds the search, and
						// any survivor nearer the finale portal replaces it.
						SurvivorController closestSurvivor = null;
						foreach (SurvivorController controller in StageScript.Instance.Survivors)
						{
							if (!controller.Data.IsAlive)
								continue;
							if (closestSurvivor == null)
							{
								closestSurvivor = controller;
							}
							else if (Vector3.Distance(controller.transform.position, StageScript.Instance.FinalePortal.transform.position) < Vector3.Distance(closestSurvivor.transform.position, StageScript.Instance.FinalePortal.transform.position))
								closestSurvivor = controller;
						}
						MethodInfo startFollowMethod = typeof(MonsterBotEntityMovement).GetMethod("StartFollowSurvivor", BindingFlags.NonPublic | BindingFlags.Instance);
						startFollowMethod.Invoke(asBotMovement, new object[] { closestSurvivor });
					}
					catch (Exception ex)
					{
						// Errors from the reflective call are logged, and the teleport is
						// otherwise left alone.
						Melon.Instance.LoggerInstance.Error(ex);
					}
				}
			}
			/// <summary>
			/// Rebuilds creature and totem perks in versus and skips the original. Null perks are
			/// skipped, and so are perks not allowed in classic mode when classicMode is set.
			/// </summary>
			public static bool CreatePerks(object[] __args, MonsterData __instance, MonsterDefinition ___characterDefinition, List<MonsterPerkInstance> ___perks, TotemDefinition ___totemDefinition, List<TotemPerkInstance> ___totemPerks)
			{
				if (StageScript.Instance.GameMode != GameModes.Versus)
					return true;
				bool classicMode = (bool)__args[0];
				foreach (MonsterPerk monsterPerk in ___characterDefinition.Perks)
				{
					if (monsterPerk == null)
					{
						continue;
					}
					if (classicMode && !monsterPerk.AllowInClassicMode)
					{
						continue;
					}
					// Adaptation's definition object itself is set to MaxTimes 14 and Multiplier
					// 0.05 before its instance is created.
					if (monsterPerk is Logic.Perks.Monster.IncreaseStatWhenBanished banishPerk)
					{
						if (banishPerk.Id == "Adaptation")
						{
							banishPerk.MaxTimes = 14;
							banishPerk.Multiplier = 0.05f;
						}
					}
					// Silent perks only log their dizzy speed multiplier and get no instance.
					if (monsterPerk is Logic.Perks.Silent silentPerk)
					{
						Melon.Instance.LoggerInstance.Msg("Dizzy SPD Mult: " + silentPerk.DizzySpeedMultiplier);
					}
					else
						___perks.Add(monsterPerk.CreateInstance(__instance));
				}
				foreach (TotemPerk totemPerk in ___totemDefinition.Perks)
				{
					if (totemPerk == null)
					{
						continue;
					}
					if (classicMode && !totemPerk.AllowInClassicMode)
					{
						continue;
					}
					// The Minion totem is replaced by a survivor Speed multiplier of 0.5 within 24
					// units, and the original Minion perk gets no instance.
					if (totemPerk is ChangeMonsterStatNearTotem && totemPerk.Id == "Minion")
					{
						ChangeSurvivorStatNearTotem newMinion = new ChangeSurvivorStatNearTotem()
						{
							Distance = 24,
							Multiplier = 0.5f,
							Stat = SurvivorData.BuffedStats.Speed
						};

						___totemPerks.Add(newMinion.CreateInstance(__instance));
						continue;
					}
					if (totemPerk is ChangeSurvivorStatNearTotem)
					{
						// Maim becomes a per-totem reduction of 0.005 on walk speed, sprint speed,
						// regain-control time and endurance drained. Its caps are 1000 totems, and
						// the over-max rate equals the normal rate.
						if (totemPerk.Id == "Maim")
						{
							ReduceSurvivorStatPerTotemsPlaced newMaim = new ReduceSurvivorStatPerTotemsPlaced
							{
								Id = "Maim",
								MaxSoftCap = 1000,
								MaxTotems = 1000,
								MultiplierPerTotem = 0.005f,
								MultiplierPerTotemOverMax = 0.005f,
								Stats = new SurvivorData.BuffedStats[]
								{
									SurvivorData.BuffedStats.WalkSpeed,
									SurvivorData.BuffedStats.SprintSpeed,
									SurvivorData.BuffedStats.TimeToRegainControlAfterHit,
									SurvivorData.BuffedStats.EnduranceDrained
								}
							};

							___totemPerks.Add(newMaim.CreateInstance(__instance));
							continue;
						}
						// Disturbing becomes a per-totem reduction of 0.075 on light source, with
						// the same 1000 caps.
						if (totemPerk.Id == "Disturbing")
						{
							ReduceSurvivorStatPerTotemsPlaced newDisturbing = new ReduceSurvivorStatPerTotemsPlaced
							{
								Id = "Disturbing",
								MaxSoftCap = 1000,
								MaxTotems = 1000,
								MultiplierPerTotem = 0.075f,
								MultiplierPerTotemOverMax = 0.075f,
								Stats = new SurvivorData.BuffedStats[]
								{
									SurvivorData.BuffedStats.LightSource
								}
							};

							___totemPerks.Add(newDisturbing.CreateInstance(__instance));
							continue;
						}
						// Unnerving keeps its type but is rebuilt with a range of 24 and a
						// multiplier of 0.7 on endurance drained.
						if (totemPerk.Id == "Unnerving")
						{
							ChangeSurvivorStatNearTotem newUnnerving = new ChangeSurvivorStatNearTotem()
							{
								Id = "Unnerving",
								Distance = 24,
								Multiplier = 0.7f,
								Stat = SurvivorData.BuffedStats.EnduranceDrained
							};

							___totemPerks.Add(newUnnerving.CreateInstance(__instance));
							continue;
						}
					}
					// Per-totem increases have their caps raised to 1000 and their over-max rate
					// copied from the normal rate. Assimilation's rate is set to 0.04 first, so
					// both of its rates end at 0.04.
					if (totemPerk is IncreaseStatPerTotemsPlaced increasePerTotem)
					{
						if (totemPerk.Id == "Assimilation")
						{
							increasePerTotem.MultiplierPerTotem = 0.04f;
						}
						increasePerTotem.MultiplierPerTotemOverMax = increasePerTotem.MultiplierPerTotem;
						increasePerTotem.MaxSoftCap = 1000;
						increasePerTotem.MaxTotems = 1000;
					}
					if (totemPerk is ReduceSurvivorStatPerTotemsPlaced reducePerTotem)
					{
						reducePerTotem.MaxSoftCap = 1000;
						reducePerTotem.MaxTotems = 1000;
						// Corruption's rate is set before the over-max copy below, so both end at
						// 0.04.
						if (totemPerk.Id == "Corruption")
						{
							reducePerTotem.MultiplierPerTotem = 0.04f;
						}
						// Prostration is replaced by a monster Speed increase of 0.00666 per totem
						// and skips the over-max copy.
						if (totemPerk.Id == "Prostration")
						{
							IncreaseStatPerTotemsPlaced newProstration = new IncreaseStatPerTotemsPlaced
							{
								Id = "Prostration",
								MaxSoftCap = 1000,
								MaxTotems = 1000,
								MultiplierPerTotem = 0.00666f,
								MultiplierPerTotemOverMax = 0.00666f,
								Stat = global::MonsterData.BuffedStats.Speed
							};

							___totemPerks.Add(newProstration.CreateInstance(__instance));
							continue;
						}
						reducePerTotem.MultiplierPerTotemOverMax = reducePerTotem.MultiplierPerTotem;
					}
					if (totemPerk is MarkSurvivorsOnDetection markOnDetection)
					{
						// Telepathy marks last 12.
						if (totemPerk.Id == "Telepathy")
						{
							markOnDetection.Duration = 12f;
						}
					}
					// Every totem perk not replaced above, tuned ones included, is instanced from
					// its definition object as modified here.
					___totemPerks.Add(totemPerk.CreateInstance(__instance));
				}
				__instance.EmitRoamingSounds = false;
				__instance.GetBuffedStat(global::MonsterData.BuffedStats.RecoverInvisibility).AddBuff(
					new BuffFloat(Milkstone.Logic.Buffs.BuffTypes.Multiplier, 1.1f)
				);
				return false;
			}
			public static void MonsterData(MonsterData __instance)
			{
				if (StageScript.Instance.GameMode != GameModes.Versus)
					return;
				// MaxOut fills endurance to the new max of 4, so the monster starts at full
				// endurance.
				__instance.Endurance.MaxValue = 4;
				__instance.Endurance.MaxOut();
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
