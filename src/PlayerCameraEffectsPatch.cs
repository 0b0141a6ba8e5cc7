/*
 * Supplies an empty Update handler that adds nothing to the camera effects update.
 */
using Cinemachine;
using Cinemachine.PostFX;
using Milkstone.GameServices.Networking;
using Milkstone.Utils;
using Milkstone.FX;

namespace Competitive
{
	public static partial class Patches
	{
		public static class PlayerCameraEffectsPatch
		{
			public static void Update(PlayerCameraEffects __instance)
			{
			}
		}
	}
}
