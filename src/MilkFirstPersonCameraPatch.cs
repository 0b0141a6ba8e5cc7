using UnityEngine;

namespace Competitive
{
	public static partial class Patches
	{
		public static class MilkFirstPersonCameraPatch
		{
			/// <summary>
			/// Puts the camera 2 units up and 5 back from the local character. pitch is the current
			/// pitch mapped onto -1..1, so at the pitch limits the extra height is ± LookOffset.
			/// </summary>
			public static void Update(MilkFirstPersonCamera __instance, Vector3 ___camOrigin, float ___currentPitch)
			{
				float pitch = Mathf.InverseLerp(-__instance.PitchLimits.UpperLimit, __instance.PitchLimits.LowerLimit, ___currentPitch);
				pitch = pitch * 2f - 1f;
				Vector3 offset = new Vector3(0f, 2f, -5f);
				Vector3 character = StageScript.Instance.LocalCharacter.transform.position;
				Vector3 lookOffset = Vector3.up * __instance.HeadOffset.LookOffset * pitch;
				__instance.Camera.transform.position = character + offset + lookOffset;
			}
		}
	}
}
