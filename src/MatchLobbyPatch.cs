/*
 * In ranked play, blocks SetAsReady, and when host buttons update it hides the start button and
 * shows the set-as-ready button.
 */
using HarmonyLib;
using Milkstone.GameServices.Networking;
using Milkstone.Utils;
using UnityEngine;

namespace Competitive
{
	public static partial class Patches
	{
		public static class MatchLobbyPatch
		{
			public static bool SetAsReady()
			{
				if (Localizer.Ranked)
					return false;
				return true;
			}
			public static void UpdateHostButtons(MatchLobby __instance)
			{
				if (Localizer.Ranked) {
					SceneUtils.GetComponentInChildrenWithSuffix<UIButton>(__instance.gameObject, __instance.StartGameButtonTag, true).gameObject.SetActive(false);
					SceneUtils.GetComponentInChildrenWithSuffix<UIButton>(__instance.gameObject, __instance.SetAsReadyButtonTag, true).gameObject.SetActive(true);
				}
			}
		}
	}
}
