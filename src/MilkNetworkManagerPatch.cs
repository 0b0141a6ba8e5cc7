/*
 * Adjusts how a networked match starts and when it is ready. StartGame reads the spawn list from a
 * start-game message through reflection and assigns spawn points 0 to 3 in rotation. In ranked
 * play it also adds bots from AI.Create until there are four survivors; it always lets the
 * original run. CheckReadyToBegin replaces the ready check in ranked play. Every filled slot must
 * be ready, and on an active server the slot count must equal the non-null connections. When both
 * hold, it sets the manager's private readyToBegin and starts the match lobby countdown.
 */
using System.Reflection;
using HarmonyLib;
using System.Collections.Generic;
using System.IO;
using Milkstone.Logic.Shop;
using UnityEngine;
using Milkstone.GameServices.Networking;
using Pathfinding.Nodes;
using System;
using UnityEngine.Networking;

namespace Competitive
{
	public static partial class Patches
	{
		public static class MilkNetworkManagerPatch
		{
			public static bool StartGame(object[] __args)
			{
				try {
					object data = __args[0];
					Type messageType = AccessTools.TypeByName("StartGameMessage");
					// Messages of any other type pass through unchanged.
					if (data.GetType() == messageType) {
						object spawnList = messageType
												.GetField("spawnList", BindingFlags.NonPublic | BindingFlags.Instance)
												.GetValue(__args[0]);
						Type spawnListType = spawnList.GetType();
						MethodInfo addMethod = spawnListType.GetMethod("Add");
						MethodInfo getCountMethod = spawnListType.GetProperty("Count").GetGetMethod();
						PropertyInfo itemProperty = spawnListType.GetProperty("Item");
						int numPlayers = (int)getCountMethod.Invoke(spawnList, null);

						Type playerSpawnDataType = AccessTools.TypeByName("PlayerSpawnData");

						FieldInfo ClothingField = playerSpawnDataType.GetField("clothing", BindingFlags.NonPublic | BindingFlags.Instance);
						FieldInfo TeamField = playerSpawnDataType.GetField("team", BindingFlags.NonPublic | BindingFlags.Instance);
						FieldInfo SpawnPointField = playerSpawnDataType.GetField("spawnPoint", BindingFlags.NonPublic | BindingFlags.Instance);

						int monsters = 0;
						List<CharacterDefinition> usedCharacters = new List<CharacterDefinition>();
						byte spawnPointIndex = 0;
						int survivors = 0;
						for (int i = 0; i < numPlayers; i++) {
							object spawn = itemProperty.GetValue(spawnList, new object[] { i });
							// Every spawn, monster included, is looked up as a survivor by its
							// clothing's character id and added to the list handed to AI.Create.
							SurvivorDefinition survivorCharacter = CharacterManager.GetSurvivor(
								((ClothingDefinition)ClothingField.GetValue(spawn)).CharacterId
							);
							usedCharacters.Add(survivorCharacter);
							// The index wraps before use, so players 0 to 5 get spawn points 0, 1,
							// 2, 3, 0, 1.
							spawnPointIndex %= 4;
							SpawnPointField.SetValue(spawn, spawnPointIndex++);
							Teams team = (Teams)TeamField.GetValue(spawn);
							if (team == Teams.Monster)
								monsters += 1;
							if (team == Teams.Survivors)
								survivors += 1;
						}
						// Only survivor spawns count toward four. For example, 2 survivors gets 4
						// - 2 = 2 bots, and the current survivor count is passed too.
						if (survivors < 4 && Localizer.Ranked) {
							List<object> botSpawns = AI.Create(usedCharacters, 4 - survivors, survivors);
							for (int i = 0; i < botSpawns.Count; i++) {
								addMethod.Invoke(spawnList, new object[] { botSpawns[i] });
							}
						}
					}
				}
				catch (Exception e) {
					// Errors are logged as messages, and the original still runs.
					Melon.Instance.LoggerInstance.Msg(e);
				}
				return true;
			}
			public static bool CheckReadyToBegin(MilkNetworkManager __instance, ref bool __result)
			{
				if (!Localizer.Ranked)
					return true;
				try {
					// The static instance field is read through a wrapper over no object, and the
					// result is then wrapped itself. Without a countdown or its match lobby, the
					// original check runs.
					Refractor LobbyCountdown = new Refractor(null, "LobbyCountdown");
					LobbyCountdown = new Refractor(LobbyCountdown.Field["instance"], "LobbyCountdown");
					if (LobbyCountdown.Instance == null)
						return true;
					Refractor matchLobby = new Refractor(LobbyCountdown.Field["matchLobby"], typeof(MatchLobby));
					if (matchLobby.Instance == null)
						return true;
					bool ready = true;
					int numPlayers = 0;
					int numMonsters = 0;
					int numSurvivors = 0;
					// Null slots are skipped. A slot whose player is not ready makes the result
					// false but is still counted.
					foreach (MilkNetworkPlayerBehaviour pb in __instance.Slots)
					{
						if (pb != null)
						{
							if (!pb.readyToBegin)
								ready = false;
							numPlayers++;

							Type whiteNoiseNetworkPlayerBehaviourType = AccessTools.TypeByName("WhiteNoiseNetworkPlayerBehaviour");
							object playerBehaviour = pb.GetComponent(whiteNoiseNetworkPlayerBehaviourType);
							if (playerBehaviour == null)
								continue;
							Teams? selectedTeam = (Teams?)(whiteNoiseNetworkPlayerBehaviourType
								.GetField("selectedTeam", BindingFlags.NonPublic | BindingFlags.Instance)
								.GetValue(playerBehaviour));
							if (selectedTeam == null)
								continue;
							if (selectedTeam != null)
							{
								if (selectedTeam == Teams.Survivors)
									numSurvivors++;
								if (selectedTeam == Teams.Monster)
									numMonsters++;
							}
						}
					}
					int finalNumPlayers = 0;
					// Only non-null server connections are counted, for comparison with the filled
					// slots.
					foreach (NetworkConnection connection in NetworkServer.connections)
					{
						if (connection != null)
							finalNumPlayers++;
					}

					// On an inactive server the count comparison is skipped. For example, 3 ready
					// slots against 4 connections stays not ready.
					bool readyToBegin = ready && (!NetworkServer.active || numPlayers == finalNumPlayers);
					__result = readyToBegin;
					// The private flag is set and the countdown started on every check that
					// passes.
					if (readyToBegin)
					{
						FieldInfo ReadyToBeginField = typeof(MilkNetworkManager).GetField("readyToBegin", BindingFlags.NonPublic | BindingFlags.Instance);
						ReadyToBeginField.SetValue(__instance, readyToBegin);
						((MatchLobby)matchLobby.Instance).StartCountdown();
					}
					return false;
				}
				catch (Exception e) {
					Melon.Instance.LoggerInstance.Error(e);
					// On error the original check is still skipped, and __result is left unset.
					return false;
				}
			}
		}
	}
}
