/*
 * Continue on the ranked result screen switches to the match lobby instead of running the
 * original.
 */
using Milkstone.GameUtils.Mode;
using Milkstone.Logic.Shop;

namespace Competitive
{
	public static partial class Patches
	{
		public static class RankedResult
		{
			public static bool Continue()
			{
				PanelManager.Instance.Switch("UI/Menu/MatchLobby", true, true);
				return false;
			}
		}
	}
}
