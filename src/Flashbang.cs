/*
 * In ranked play, replaces the flashbang's Start. It records the start time, throws the rigidbody
 * forward and slightly upward with random spread and spin, and starts UpdateLight. After 1.5
 * seconds, UpdateLight flashes the monster if it is visible and within 10 units, spawns the
 * explosion prefab and destroys the flashbang. Outside ranked play, the original Start runs.
 */
using Cinemachine.PostFX;
using Milkstone.FX;
using Milkstone.Utils;
using UnityEngine;
using System.Collections;

namespace Competitive
{
	public static partial class Patches
	{
		public static class Flashbang
		{
			public static bool Start(global::Flashbang __instance, ref float ___startTime, ref SurvivorController ___survivor)
			{
				if (!Localizer.Ranked)
					return true;
				___startTime = Time.time;
				Rigidbody body = __instance.GetComponent<Rigidbody>();
				if (body != null)
				{
					// The forward vector is yawed by a random angle between -10 and 10 degrees and
					// lifted by 0.5 to 0.6 upward. It is then normalized, so the impulse strength
					// stays 9 whatever the lift.
					Vector3 direction = Quaternion.Lerp(Quaternion.AngleAxis(-10f, Vector3.up), Quaternion.AngleAxis(10f, Vector3.up), Random.value) * __instance.transform.forward + Vector3.up * Random.Range(0.5f, 0.6f);
					direction.Normalize();
					body.AddForce(direction * 9f, ForceMode.Impulse);
					// Random.Range with int arguments excludes the maximum, so each torque axis
					// gets a value from 3 to 7.
					body.AddRelativeTorque(Vector3.right * Random.Range(3, 8));
					body.AddRelativeTorque(Vector3.up * Random.Range(3, 8));
				}
				__instance.StartCoroutine(UpdateLight(__instance, ___survivor));
				return false;
			}
			public static IEnumerator UpdateLight(global::Flashbang flashbang, SurvivorController survivor)
			{
				yield return new WaitForSeconds(1.5f);
				// The monster's position is read when the delay ends, not when the flashbang is
				// thrown.
				if (Vector3.Distance(StageScript.Instance.Monster.transform.position, flashbang.transform.position) < 10 && !StageScript.Instance.Monster.Data.IsInvisible)
				{
					StageScript.Instance.Monster.Data.FlashbangHit(survivor);
				}
				if (flashbang.ExplosionPrefab != null)
				{
					UnityEngine.Object.Instantiate(flashbang.ExplosionPrefab, flashbang.transform.position, Quaternion.identity);
				}
				UnityEngine.Object.Destroy(flashbang.gameObject);
			}
		}
	}
}
