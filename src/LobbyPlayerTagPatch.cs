/*
 * Throttles and rewrites the lobby player tags. Each tag's countdown is kept in a dictionary
 * shared by all tags and keyed by the tag object. Update calls the tag's private updateOnline when
 * a network manager exists. The updateOnline handler here receives that tag's fields and, in
 * ranked Versus lobbies outside the stage, writes the player's team rank into the level label. For
 * the host it also rebuilds the voice icons and ping text.
 */
using System;
using UnityEngine;
using System.Text;
using System.Collections.Generic;
using HarmonyLib;
using System.Reflection;
using Milkstone.Utils;
using Milkstone.GameServices.Networking;
using Milkstone.GameUtils.Mode;

namespace Competitive
{
	public static partial class Patches
	{
		public static class LobbyPlayerTagPatch
		{
			/// <summary>
			/// A tag without an entry reads as 0 through TryGetValue, so it refreshes on its first
			/// Update.
			/// </summary>
			static Dictionary<object, float> UpdateTimer = new Dictionary<object, float>();

			/// <summary>
			/// Restarts this tag's refresh timer when it wakes; each tag keeps its own.
			/// </summary>
			public static void Awake(object __instance)
			{
				UpdateTimer[__instance] = 0;
			}
			/// <summary>
			/// Replaces the tag update and skips the original. The widget is hidden and the icons
			/// cleared before updateOnline refills them. Each tag refreshes every 0.25 seconds.
			/// </summary>
			public static bool Update(object __instance, StringBuilder ___iconBuilder, ref float ___lastAlpha, MilkUIButtonController ___mbc, UIWidget ___widget)
			{
				UpdateTimer.TryGetValue(__instance, out float timer);
				// Decrements and stores in one step. For example, 0.25 left with a 0.1 frame
				// leaves 0.15, and the refresh is skipped.
				UpdateTimer[__instance] = timer -= Time.deltaTime;
				if (timer > 0)
					return false;
				UpdateTimer[__instance] = 0.25f;

				___widget.alpha = 0;
				___iconBuilder.Length = 0;
				if (MilkNetworkManager.singleton != null)
				{
					Type type = AccessTools.TypeByName("LobbyPlayerTag");
					MethodInfo updateOnlineMethod = type.GetMethod("updateOnline", BindingFlags.NonPublic | BindingFlags.Instance);
					updateOnlineMethod.Invoke(__instance, new object[] { });
				}
				// lastAlpha records the alpha after the refresh. It is 0 unless updateOnline
				// raised it.
				___lastAlpha = ___widget.alpha;
				return false;
			}
			public static void updateOnline(UILabel ___PingLabel, UILabel ___IconLabel, UILabel ___Gamertag, StringBuilder ___iconBuilder, bool ___InStage, UILabel ___Level, MilkNetworkPlayerBehaviour ___pb)
			{
				if (!Localizer.Ranked)
					return;
				// Tags in the stage, and lobbies without a server behaviour, are left as they are.
				if (___InStage)
					return;
				if (MilkNetworkManager.singleton.ServerBehaviour == null)
					return;

				// Wraps the server component found by type name. The wrapper's Instance is checked
				// for null before the game mode is read.
				Refractor whiteNoiseNetworkServerBehaviour = new Refractor(
					MilkNetworkManager.singleton.ServerBehaviour.GetComponent(
						AccessTools.TypeByName("WhiteNoiseNetworkServerBehaviour")
					),
					"WhiteNoiseNetworkServerBehaviour"
				);
				if (whiteNoiseNetworkServerBehaviour.Instance == null)
					return;
				GameModes gameMode = (GameModes)whiteNoiseNetworkServerBehaviour.Property["GameMode"];
				if (gameMode != GameModes.Versus)
					return;

				Refractor whiteNoiseNetworkPlayerBehaviour = new Refractor(
					___pb.GetComponent(
						AccessTools.TypeByName("WhiteNoiseNetworkPlayerBehaviour")
					),
					"WhiteNoiseNetworkPlayerBehaviour"
				);
				if (whiteNoiseNetworkPlayerBehaviour.Instance == null)
					return;
				// GetRank is called once for each team, and the label uses the rank of the
				// selected team. When no team is selected, GetValueOrDefault yields the enum's
				// default value, so which branch runs depends on whether that value is Survivors.
				int monsterRank = (int)whiteNoiseNetworkPlayerBehaviour["GetRank"].Invoke(new object[] { Teams.Monster });
				int survivorRank = (int)whiteNoiseNetworkPlayerBehaviour["GetRank"].Invoke(new object[] { Teams.Survivors });
				Teams? team = (Teams?)whiteNoiseNetworkPlayerBehaviour.Property["SelectedTeam"];
				string text = "";
				// Rank.Calculate gets the rank minus 1000. Its element 1 is shown as progress, and
				// its element 0 indexes Rank.Thresholds for the target. Double braces keep
				// {Survivor} and {Monster} as literal text in the label.
				text += team.GetValueOrDefault() == Teams.Survivors ?
					$"{Rank.Display(survivorRank)} {{Survivor}} ({Rank.Calculate(survivorRank - 1000)[1]} / {Rank.Thresholds[Rank.Calculate(survivorRank - 1000)[0]]})" :
					$"{Rank.Display(monsterRank)} {{Monster}} ({Rank.Calculate(monsterRank - 1000)[1]} / {Rank.Thresholds[Rank.Calculate(monsterRank - 1000)[0]]})";
				___Level.text = text;

				// Only the host's tag has its icons and ping rewritten here.
				if (___pb.IsHost)
				{
					___iconBuilder.Length = 0;
					if (___pb.Muted != MilkNetworkPlayerBehaviour.NetworkMuteStates.NotMuted)
					{
						// Mute takes precedence over talking, and the ping icon is always appended
						// after either.
						___iconBuilder.Append("{Mute}");
					}
					else if (___pb.IsTalking)
					{
						___iconBuilder.Append("{Talk}");
					}
					___iconBuilder.Append(" {PingGood}");
					if (___IconLabel != null)
						___IconLabel.text = ___iconBuilder.ToString();
					if (___PingLabel != null)
					{
						___PingLabel.color = Color.green;
						// ServerRTT times 1000 is rounded and then halved with integer division.
						// For example, 0.081 becomes 81 and then 40.
						int ping = Mathf.RoundToInt(___pb.ServerRTT * 1000f) / 2;
						___PingLabel.width = 16;
						___PingLabel.text = GameMath.IntToString(ping);
					}
				}
			}
		}
	}
}
