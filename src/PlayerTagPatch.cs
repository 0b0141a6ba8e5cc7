/*
 * Hides the local player's level progress bar when the player's level is exactly 1000.
 */
namespace Competitive
{
	public static partial class Patches
	{
		public static class PlayerTagPatch
		{
			public static void updateLocalLevel(PlayerTag __instance)
			{
				__instance.LevelProgress.gameObject.SetActive(PlayerProgressManager.Instance.PlayerLevel != 1000);
			}
		}
	}
}
