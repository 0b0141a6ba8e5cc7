/*
 * In ranked play, SetLevel is blocked; otherwise the original runs.
 */
namespace Competitive
{
	public static partial class Patches
	{
		public static class WhiteNoiseNetworkServerBehaviourPatch
		{
			public static bool SetLevel()
			{
				if (Localizer.Ranked)
					return false;
				return true;
			}
		}
	}
}
