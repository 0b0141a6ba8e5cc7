/*
 * In versus, and only when the local player is the monster, retunes the compass to 3 slices, a
 * spread of 1/3 × 1.2 = 0.4, a MinDistanceAngle of 10 and a ping lifetime of 10.
 */
using UnityEngine;

namespace Competitive
{
	public static partial class Patches
	{
		public static class GameCompassPatch
		{
			public static void Start(GameCompass __instance)
			{
				if (StageScript.Instance.GameMode != GameModes.Versus)
					return;
				if (StageScript.Instance.LocalCharacter is MonsterController) {
					__instance.MinDistanceAngle = 10;
					__instance.Slices = 3;
					__instance.Spread = 1f / __instance.Slices * 1.2f;
					__instance.PingLifetime = 10f;
				}
			}
		}
	}
}
