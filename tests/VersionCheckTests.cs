/*
 * Checks the play and ranked menu buttons against a version server answering with either the mod
 * file or a different assembly. A match opens the current menus, a mismatch sets Global.IsOutdated
 * and opens the old menu with an UNAVAILABLE message, and no server logs a WebException while
 * still opening the current menu. The rank clamping runs on every play click.
 */
using System.Linq;
using Logic;
using Xunit;

namespace Competitive.Tests
{
	public class VersionCheckTests : Host
	{
		/// <summary>
		/// A real file whose contents differ from the mod, so the version check reports a mismatch.
		/// </summary>
		static readonly string OtherDll = typeof(StageScript).Assembly.Location;

		[Fact]
		public void RankedButtonWritesRankedTextsAndOpensOnlyForTheCurrentVersion()
		{
			PlayMenu menu = new PlayMenu();
			using (VersionServer(ModPath))
				menu.RankedButtonClick();
			Assert.True(Ranked);
			Assert.Equal("You walk backwards [FFDD22]20[-]% faster", Localization.dictionary["Perk_Agility_Description"][0]);
			Assert.Equal("UI/Menu/RankedMenu", Top);

			PanelManager.Instance = new PanelManager();
			using (VersionServer(OtherDll))
				menu.RankedButtonClick();
			Assert.True(Global.IsOutdated);
			Assert.Equal(new object[] { "UI/Menu/PlayMenuOld" }, PanelManager.Instance.Panels);
			Assert.StartsWith("UNAVAILABLE: You are not using the latest version", PanelManager.Instance.MessageBox);

			Global.IsOutdated = false;
			PanelManager.Instance = new PanelManager();
			menu.RankedButtonClick();
			Assert.Contains("[Competitive] [ERROR] System.Net.WebException", Log.ToString());
			Assert.Equal("UI/Menu/RankedMenu", Top);

			// Each non-ranked button turns ranked mode off and restores the English perk texts,
			// even right after Localize.
			foreach (System.Action click in new System.Action[] { menu.CustomGameButtonClick, menu.FindGamesButtonClick, menu.QuickPlayButtonClick, menu.StartSoloGameButtonClick })
			{
				Localizer.Localize();
				click();
				Assert.False(Ranked);
				Assert.Equal("You walk backwards faster", Localization.dictionary["Perk_Agility_Description"][0]);
			}
		}

		[Fact]
		public void PlayOpensThePlayMenuOnlyForTheCurrentVersionAndBackExits()
		{
			MainMenu menu = new MainMenu();
			using (VersionServer(ModPath))
				menu.PlayButtonClick();
			Assert.Equal(new object[] { "UI/Menu/PlayMenu" }, PanelManager.Instance.Panels);

			PanelManager.Instance = new PanelManager();
			using (VersionServer(OtherDll))
				menu.PlayButtonClick();
			Assert.True(Global.IsOutdated);
			Assert.StartsWith("UNAVAILABLE", PanelManager.Instance.MessageBox);
			// Once outdated, the old menu opens without asking: no server answers now.
			menu.PlayButtonClick();
			Assert.Equal(new object[] { "UI/Menu/PlayMenuOld", "UI/Menu/PlayMenuOld" }, PanelManager.Instance.Panels);
			Assert.DoesNotContain("[ERROR]", Log.ToString());

			Global.IsOutdated = false;
			PanelManager.Instance = new PanelManager();
			menu.PlayButtonClick();
			Assert.Equal(new object[] { "UI/Menu/PlayMenu" }, PanelManager.Instance.Panels);
			Assert.Contains("[Competitive] [ERROR] System.Net.WebException", Log.ToString());

			menu.Back();
			Assert.True(menu.Exited);
		}

		/// <summary>
		/// Ranks are clamped to 1000 through 3000 and rounded down to a multiple of 25: 1337
		/// becomes 53 × 25 = 1325, 3210 is capped at 3000 and 900 is raised to 1000.
		/// </summary>
		[Theory]
		[InlineData(1337, 1325)]
		[InlineData(3210, 3000)]
		[InlineData(900, 1000)]
		public void PlayClampsBothRanksAndRoundsThemDownTo25(int stored, int kept)
		{
			Get<EncryptedInt>(PlayerProgressManager.Instance, "monsterRank").Value = stored;
			Get<EncryptedInt>(PlayerProgressManager.Instance, "survivorRank").Value = stored;
			new MainMenu().PlayButtonClick();
			Assert.Equal(kept, PlayerProgressManager.Instance.GetRank(Teams.Monster));
			Assert.Equal(kept, PlayerProgressManager.Instance.GetRank(Teams.Survivors));
		}
	}
}
