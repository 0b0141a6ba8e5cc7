using UnityEngine;

namespace Competitive
{
	public static partial class Patches
	{
		public static class MilkFirstPersonCameraPatch
		{
			/// <summary>
			/// Puts the camera 2 units up and 5 back from the local character. num maps pitch onto
			/// -1..1, so at the pitch limits the extra height is ± LookOffset.
			/// </summary>
			public static void Update(MilkFirstPersonCamera __instance, Vector3 ___camOrigin, float ___currentPitch)
			{
				float num = Mathf.InverseLerp(-__instance.PitchLimits.UpperLimit, __instance.PitchLimits.LowerLimit, ___currentPitch);
				num = num * 2f - 1f;
				float offset = 5f;
				Vector3 a = new Vector3(0f, 2f, -offset);
				Vector3 b = StageScript.Instance.LocalCharacter.transform.position;
				Vector3 a2 = Vector3.up * __instance.HeadOffset.LookOffset * num;
				Vector3 position = b + a + a2;
				__instance.Camera.transform.position = position;
			}
		}
	}
}
