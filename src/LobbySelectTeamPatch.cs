/*
 * Replaces team selection so the lobby gallery for the chosen team opens directly with
 * interactions unlocked. Update lets the '=' key select the monster, and Unlocker clears the
 * interaction lock.
 */
using UnityEngine;

namespace Competitive
{
	public static partial class Patches
	{
		public static class LobbySelectTeamPatch
		{
			public static bool OnTeamSelected(object[] __args, ref bool ___lockInteractions)
			{
				Teams team = (Teams)__args[0];
				___lockInteractions = false;
				PanelManager.Instance.Switch(GalleryListMenu.CreateGalleryList(new LobbyGalleryHandler(team)), false);
				return false;
			}
			public static void Update(LobbySelectTeam __instance)
			{
				// GetKeyUp is true only on the frame the key is released.
				if (Input.GetKeyUp(KeyCode.Equals))
				{
					__instance.SelectMonster();
				}
			}
			public static void Unlocker(ref bool ___lockInteractions)
			{
				___lockInteractions = false;
			}
		}
	}
}
