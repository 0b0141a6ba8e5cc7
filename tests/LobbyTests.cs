/*
 * Checks the lobby in ranked and unranked play. It covers when the host may start the countdown,
 * which host buttons show, whether ready and level changes are accepted, how picking a team or
 * character moves between gallery panels, and what a player tag shows. Player builds a lobby
 * player together with its team component, and Button adds a child named "Lobby" plus a tag under
 * a parent. Ranked cases run after Localizer.Localize and unranked ones after Unlocalize, which
 * Host's constructor also calls.
 */
using Milkstone.GameServices.Networking;
using UnityEngine;
using UnityEngine.Networking;
using Xunit;

namespace Competitive.Tests
{
	public class LobbyTests : Host
	{
		/// <summary>
		/// The ready flag sits on the network player and the team on a
		/// WhiteNoiseNetworkPlayerBehaviour on the same GameObject; null means no team is picked.
		/// </summary>
		static MilkNetworkPlayerBehaviour Player(bool ready, Teams? team)
		{
			MilkNetworkPlayerBehaviour player = new MilkNetworkPlayerBehaviour { readyToBegin = ready };
			player.gameObject.AddComponent<WhiteNoiseNetworkPlayerBehaviour>().SelectedTeam = team;
			return player;
		}

		static UIButton Button(GameObject parent, string name)
		{
			GameObject child = new GameObject("Lobby" + name);
			parent.Children.Add(child);
			return child.AddComponent<UIButton>();
		}

		[Fact]
		public void RankedLobbyStartsTheCountdownWhenAllAreReadyAndConnected()
		{
			Localizer.Localize();
			MatchLobby lobby = new MatchLobby();
			LobbyCountdown.instance = new LobbyCountdown { matchLobby = lobby };
			MilkNetworkManager manager = new MilkNetworkManager();
			// Two ready players on opposite teams. The connection list holds a null between two
			// connections, and the check must still pass and start the countdown.
			manager.Slots[0] = Player(true, Teams.Survivors);
			manager.Slots[1] = Player(true, Teams.Monster);
			NetworkServer.active = true;
			NetworkServer.connections.Clear();
			NetworkServer.connections.AddRange(new[] { new NetworkConnection(), null, new NetworkConnection() });
			Assert.True(manager.CheckReadyToBegin());
			Assert.True(Get<bool>(manager, "readyToBegin"));
			Assert.True(lobby.CountdownStarted);

			lobby.CountdownStarted = false;
			// A third player blocks the start while not ready, and still blocks it once ready but
			// without a team.
			manager.Slots[2] = Player(false, null);
			Assert.False(manager.CheckReadyToBegin());
			manager.Slots[2].readyToBegin = true;
			Assert.False(manager.CheckReadyToBegin());
			Assert.False(lobby.CountdownStarted);

			// The ready button is hidden first, so the host update must show it again while
			// keeping the start button hidden.
			UIButton start = Button(lobby.gameObject, lobby.StartGameButtonTag), ready = Button(lobby.gameObject, lobby.SetAsReadyButtonTag);
			ready.gameObject.SetActive(false);
			Call(lobby, "UpdateHostButtons");
			Assert.Equal((false, true), (start.gameObject.activeSelf, ready.gameObject.activeSelf));
			// In ranked play, SetAsReady leaves the lobby not ready and SetLevel(3) leaves the
			// server level at 0; after Unlocalize both take effect.
			Call(lobby, "SetAsReady");
			Assert.False(lobby.IsReady);
			WhiteNoiseNetworkServerBehaviour server = new WhiteNoiseNetworkServerBehaviour();
			server.SetLevel(3);
			Assert.Equal(0, server.Level);

			Localizer.Unlocalize();
			Call(lobby, "SetAsReady");
			server.SetLevel(3);
			Assert.Equal((true, 3), (lobby.IsReady, server.Level));
		}

		[Fact]
		public void PickingATeamOrCharacterOpensItsGallery()
		{
			LobbySelectTeam select = new LobbySelectTeam();
			Set(select, "lockInteractions", true);
			Call(select, "OnTeamSelected", Teams.Survivors);
			// The opened gallery is read from the top of the panel stack, and selecting a team
			// clears lockInteractions.
			Assert.Equal(Teams.Survivors, ((LobbyGalleryHandler)((GalleryListMenu)Top).Handler).Team);
			Assert.False(Get<bool>(select, "lockInteractions"));
			// A key-up of Equals, handled in Update, switches the gallery to the creature team. A
			// single panel remains, so the open gallery is replaced rather than a second one
			// stacked.
			Input.KeysUp.Add(KeyCode.Equals);
			Call(select, "Update");
			Input.KeysUp.Clear();
			Assert.Equal(Teams.Monster, ((LobbyGalleryHandler)((GalleryListMenu)Top).Handler).Team);
			Assert.Single(PanelManager.Instance.Panels);
			Assert.False(Get<bool>(select, "lockInteractions"));

			LobbyGalleryHandler handler = new LobbyGalleryHandler(Teams.Survivors);
			SurvivorDefinition hannah = new SurvivorDefinition { Id = "ClassicHannah" };
			// Choosing a character makes it the handler's default and opens the skin gallery for
			// it.
			Call(handler, "OnCharacterSelected", hannah);
			Assert.Same(hannah, handler.DefaultCharacter);
			Assert.Same(hannah, ((LobbySkinGalleryHandler)((GalleryListMenu)Top).Handler).Character);
			// A one-element array passes null as the single argument, because a bare null would
			// make the params array itself null. Clearing the choice returns to the match lobby
			// panel.
			Call(handler, "OnCharacterSelected", new object[] { null });
			Assert.Null(handler.DefaultCharacter);
			Assert.Equal("UI/Menu/MatchLobby", Top);
		}

		[Fact]
		public void RankedVersusTagShowsTheTeamsRankPipsAndTheHostsPing()
		{
			Localizer.Localize();
			// The server behaviour runs Versus, and the tag reads the player through pb and the
			// rank component on its own GameObject.
			MilkNetworkManager.singleton = new MilkNetworkManager { ServerBehaviour = new WhiteNoiseNetworkServerBehaviour { GameMode = GameModes.Versus } };
			LobbyPlayerTag tag = new LobbyPlayerTag();
			MilkNetworkPlayerBehaviour player = tag.gameObject.AddComponent<MilkNetworkPlayerBehaviour>();
			WhiteNoiseNetworkPlayerBehaviour ranks = tag.gameObject.AddComponent<WhiteNoiseNetworkPlayerBehaviour>();
			ranks.SurvivorRank = 1225;
			ranks.SelectedTeam = Teams.Survivors;
			player.IsHost = player.IsTalking = true;
			player.ServerRTT = 0.08f;
			Set(tag, "pb", player);
			Call(tag, "Awake");
			Time.deltaTime = 0.1f;
			Call(tag, "Update");
			// A survivor rank of 1225 shows as rank 18 with 3 of 4 pips. A 0.08 s round trip shows
			// as 40, half of 80 ms, in green.
			Assert.Equal("[ab713c]Rank 18[-] {Survivor} (3 / 4)", tag.Level.text);
			Assert.Equal(("{Talk} {PingGood}", "40", Color.green), (tag.IconLabel.text, tag.PingLabel.text, tag.PingLabel.color));
			Assert.Equal(1f, Get<float>(tag, "lastAlpha"));

			// After switching to the creature team and muting, the next 0.1 s frame still shows
			// the survivor rank. Only after a further 0.2 s frame does the tag show rank 20 with 0
			// of 3 pips, with Mute in place of Talk.
			ranks.SelectedTeam = Teams.Monster;
			player.Muted = MilkNetworkPlayerBehaviour.NetworkMuteStates.Muted;
			Call(tag, "Update");
			Assert.Equal("[ab713c]Rank 18[-] {Survivor} (3 / 4)", tag.Level.text);
			Time.deltaTime = 0.2f;
			Call(tag, "Update");
			Assert.Equal("[ab713c]Rank 20[-] {Monster} (0 / 3)", tag.Level.text);
			Assert.Equal("{Mute} {PingGood}", tag.IconLabel.text);
			// A tag without a ping label must still update, giving the same level and icon text.
			LobbyPlayerTag other = new LobbyPlayerTag { PingLabel = null };
			Set(other, "pb", player);
			Call(other, "Awake");
			Time.deltaTime = 0.125f;
			Call(tag, "Update");
			Call(other, "Update");
			Assert.Equal(("[ab713c]Rank 20[-] {Monster} (0 / 3)", "{Mute} {PingGood}"), (other.Level.text, other.IconLabel.text));

			((WhiteNoiseNetworkServerBehaviour)MilkNetworkManager.singleton.ServerBehaviour).GameMode = GameModes.Normal;
			// Outside Versus, the tag keeps whatever level text it already had.
			tag.Level.text = "Level 3";
			Call(tag, "Awake");
			Call(tag, "Update");
			Assert.Equal("Level 3", tag.Level.text);
		}
	}
}
