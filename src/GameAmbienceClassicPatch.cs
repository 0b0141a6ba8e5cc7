/*
 * In ranked play, stops the jukebox when classic ambience starts and blocks every ambience update.
 */
using UnityEngine;
using UnityEngine.Audio;

namespace Competitive
{
	public static partial class Patches
	{
		public static class GameAmbienceClassicPatch
		{
			public static void Start()
			{
				if (!Localizer.Ranked)
					return;
				JukeboxScript.Instance.Stop();
			}
			public static bool updateAmbience()
			{
				if (!Localizer.Ranked)
					return true;
				// Returning false skips the original ambience update.
				return false;
			}
		}
	}
}
