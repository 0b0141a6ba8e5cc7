/*
 * Checks ranked progress and the screens around it. It covers how a Versus match moves a team's
 * rank by emblem pips, the thresholds and caps of Emblems.Calculate, and how Rank turns a value
 * into a rank, pips and colour. It also covers the Localizer's language guard, experience and
 * level-ups, the end-of-match screen, where Continue leads, and the perks left out of ranked
 * galleries. Match builds a Versus Scoring whose local entity is either the creature or the first
 * listed survivor; when the local player is a survivor, a creature at rank 1000 is supplied.
 */
using System;
using System.Linq;
using Logic;
using Logic.Mode;
using Xunit;

namespace Competitive.Tests
{
	public class ProgressTests : Host
	{
		static Scoring.SurvivorScore Survivor(int rank, int clues = 0, int flashes = 0, int saves = 0, bool survived = false)
		{
			Scoring.SurvivorScore score = new Scoring.SurvivorScore { Rank = rank, PickedUpTapes = clues, PartnersSaved = saves, Survived = survived };
			Set(score, "monsterFlashes", flashes);
			return score;
		}

		static Scoring Match(Scoring.EntityScore local, params Scoring.SurvivorScore[] others)
		{
			Scoring score = new Scoring { GameMode = GameModes.Versus, Monster = local as Scoring.MonsterScore ?? new Scoring.MonsterScore { Rank = 1000 }, LocalScore = local };
			if (local is Scoring.SurvivorScore survivor) score.Survivors.Add(survivor);
			score.Survivors.AddRange(others);
			return score;
		}

		/// <summary>
		/// Ranks live in one EncryptedInt field per team, and SetRank writes the Value of the field
		/// for the given team.
		/// </summary>
		static void SetRank(Teams team, int rank) => Get<EncryptedInt>(PlayerProgressManager.Instance, team == Teams.Monster ? "monsterRank" : "survivorRank").Value = rank;

		[Fact]
		public void VersusMatchMovesTheTeamsRankByEmblemPips()
		{
			// A survivor at 1250 who wins with 4 clues, 4 saves and survival, against one other
			// survivor, gains one pip. The rank goes from 1250 to 1275, and the recorded variation
			// is 25.
			SetRank(Teams.Survivors, 1250);
			Scoring score = Match(Survivor(1250, clues: 4, saves: 4, survived: true), Survivor(1000));
			score.WinnerTeam = Teams.Survivors;
			WhiteNoiseGameData game = new WhiteNoiseGameData { LastRoundScore = score };
			GameManager.CurrentGame = game;
			Call(game, "UpdateRank", Teams.Survivors, true, true, false);
			Assert.Equal(1275, PlayerProgressManager.Instance.GetRank(Teams.Survivors));
			Assert.Equal(25, Get<int>(PlayerProgressManager.Instance, "lastSurvivorRankVariation"));

			// An invalid game and a non-Versus match both leave the rank unchanged at 1275.
			Global.IsInvalid = true;
			Call(game, "UpdateRank", Teams.Survivors, true, true, false);
			Global.IsInvalid = false;
			score.GameMode = GameModes.Normal;
			Call(game, "UpdateRank", Teams.Survivors, true, true, false);
			Assert.Equal(1275, PlayerProgressManager.Instance.GetRank(Teams.Survivors));

			// The creature at 1100 also gains one pip against two survivors, reaching 1125.
			SetRank(Teams.Monster, 1100);
			game.LastRoundScore = Match(new Scoring.MonsterScore { Rank = 1100, SurvivorsCaught = 4, SurvivorsKilled = 4, SurvivorsCrazed = 1 }, Survivor(1000), Survivor(1200));
			Call(game, "UpdateRank", Teams.Monster, true, true, false);
			Assert.Equal(1125, PlayerProgressManager.Instance.GetRank(Teams.Monster));

			// Starting a ranked match as the creature clears the match variation and counts one
			// creature match, leaving the survivor count at 0.
			Set(PlayerProgressManager.Instance, "matchRankVariation", 50);
			PlayerProgressManager.Instance.StartRankedMatch(Teams.Monster);
			Assert.Equal(0, Get<int>(PlayerProgressManager.Instance, "matchRankVariation"));
			Assert.Equal((1, 0), (Get<EncryptedInt>(PlayerProgressManager.Instance, "monsterMatches").Value, Get<EncryptedInt>(PlayerProgressManager.Instance, "survivorMatches").Value));
		}

		[Fact]
		public void EmblemsMeetTheRanksThresholdsAndCapTheGain()
		{
			// A survivor with no points loses a pip, 25, at 1450, but loses nothing at 1000.
			Assert.Equal(-25, Emblems.Calculate(Match(Survivor(1450), Survivor(1000))));
			Assert.Equal(0, Emblems.Calculate(Match(Survivor(1000), Survivor(1000))));
			// 16 points meet all three of rank 18's thresholds, but one pip is left in the rank.
			Assert.Equal(25, Emblems.Calculate(Match(Survivor(1225, clues: 9, flashes: 9, saves: 9, survived: true), Survivor(1000))));
			// Full marks at 1000 give two pips, 50. They give nothing when the survivor is alone
			// in the match or the game is invalid.
			Assert.Equal(50, Emblems.Calculate(Match(Survivor(1000, clues: 4, flashes: 4, saves: 4, survived: true), Survivor(1000))));
			Assert.Equal(0, Emblems.Calculate(Match(Survivor(1000, clues: 4, flashes: 4, saves: 4, survived: true))));
			Global.IsInvalid = true;
			Assert.Equal(0, Emblems.Calculate(Match(Survivor(1000, clues: 4, flashes: 4, saves: 4, survived: true), Survivor(1000))));
			Global.IsInvalid = false;

			Scoring.MonsterScore creature = new Scoring.MonsterScore { Rank = 2875, SurvivorsCaught = 9, SurvivorsCrazed = 4, SurvivorsKilled = -3, TrapsSetOff = 2 };
			// Rank 3 asks 9, 12 and 15: 10 points gain nothing.
			Assert.Equal(0, Emblems.Calculate(Match(creature, Survivor(1000), Survivor(1000))));
			// With SurvivorsKilled raised to 4, the same creature gains a pip, but not when only
			// one survivor took part.
			creature.SurvivorsKilled = 4;
			Assert.Equal(25, Emblems.Calculate(Match(creature, Survivor(1000), Survivor(1000))));
			Assert.Equal(0, Emblems.Calculate(Match(creature, Survivor(1000))));
		}

		[Fact]
		public void RankCountsDownFrom20AndTakesItsColour()
		{
			// These expectations fit 25 points a pip. 74 is rank 20 with 2 pips, 75 starts rank
			// 19, 349 is pip 3 of rank 17 and 350 starts rank 16; rank 1 keeps counting pips, 40
			// at 3125.
			Assert.Equal(new[] { 20, 2 }, Rank.Calculate(74));
			Assert.Equal(new[] { 19, 0 }, Rank.Calculate(75));
			Assert.Equal(new[] { 17, 3 }, Rank.Calculate(349));
			Assert.Equal(new[] { 16, 0 }, Rank.Calculate(350));
			Assert.Equal(new[] { 2, 0 }, Rank.Calculate(2000));
			Assert.Equal(new[] { 1, 40 }, Rank.Calculate(3125));
			// Display takes the stored rank, so 1349 and 1350 show ranks 17 and 16, as 349 and 350
			// calculate above. The colour tag changes at 1350, 1750, 2250 and 2750.
			Assert.Equal("[ab713c]Rank 17[-]", Rank.Display(1349));
			Assert.Equal("[ffd65a]Rank 16[-]", Rank.Display(1350));
			Assert.Equal("[ffd65a]Rank 13[-]", Rank.Display(1749));
			Assert.Equal("[199b1e]Rank 12[-]", Rank.Display(1750));
			Assert.Equal("[ac3ee3]Rank 8[-]", Rank.Display(2250));
			Assert.Equal("[ff0000]Rank 4[-]", Rank.Display(2750));
			Assert.Equal("[ff0000]Rank 1[-]", Rank.Display(4000));
		}

		[Fact]
		public void LocalizerRefusesWithoutALanguage()
		{
			// Initialize(-1) makes Localize, Unlocalize and Replace throw
			// IndexOutOfRangeException. The finally restores language 0, because Host's
			// constructor calls Unlocalize before every test and would otherwise throw in each
			// later one.
			Localizer.Initialize(-1);
			try
			{
				Assert.Throws<IndexOutOfRangeException>(() => Localizer.Localize());
				Assert.Throws<IndexOutOfRangeException>(() => Localizer.Unlocalize());
				Assert.Throws<IndexOutOfRangeException>(() => Localizer.Replace("NewsPCTitle", "TITLE"));
			}
			finally
			{
				Localizer.Initialize(0);
			}
		}

		[Fact]
		public void ExperienceCarriesTheSurplusAndStopsAt1000()
		{
			PlayerProgressManager progress = PlayerProgressManager.Instance;
			// With progress at 90, 30 experience reaches level 2 with 20 left over, fitting 100
			// per level. 10 more is no level-up. 250 more turns 30 into 280, two levels up, to 4
			// with 80 left.
			Set(progress, "levelProgress", 90);
			Assert.True(progress.IncExperience(30));
			Assert.Equal((2, 20, 1, 90), (progress.PlayerLevel, progress.LevelProgress, progress.PreviousPlayerLevel, progress.PreviousLevelProgress));
			Assert.False(progress.IncExperience(10));
			Assert.True(progress.IncExperience(250));
			Assert.Equal((4, 80), (progress.PlayerLevel, progress.LevelProgress));

			// The player tag shows its level bar below level 1000 and hides it at 1000. At 1000,
			// experience still adds to progress, 80 + 500 = 580, but the level stays and no
			// level-up is reported.
			PlayerTag tag = new PlayerTag();
			Call(tag, "updateLocalLevel");
			Assert.True(tag.LevelProgress.gameObject.activeSelf);
			Set(progress, "level", 1000);
			Assert.False(progress.IncExperience(500));
			Assert.Equal((1000, 580), (progress.PlayerLevel, progress.LevelProgress));
			Call(tag, "updateLocalLevel");
			Assert.False(tag.LevelProgress.gameObject.activeSelf);
		}

		[Fact]
		public void EndScreenListsTheLocalPlayersEventsAndPlaysTheLevelBar()
		{
			// The local survivor won and survived with clues. Its shouts and thrown lightsticks
			// are set but are expected to stay out of the event list, while the other survivor's
			// clues appear as ScoreOtherClues.
			Scoring.SurvivorScore local = Survivor(1000, survived: true);
			local.PickedTapesScore = 300;
			local.SpecialGoalsScore = 100;
			local.Shouts = local.LightsticksThrown = 1;
			Scoring.SurvivorScore other = Survivor(1000);
			other.PickedTapesScore = 200;
			Scoring score = Match(local, other);
			score.WinnerTeam = Teams.Survivors;
			GameManager.CurrentGame = new WhiteNoiseGameData { LastRoundScore = score };
			Set(PlayerProgressManager.Instance, "previousLevelProgress", 90);
			Set(PlayerProgressManager.Instance, "level", 2);
			Set(PlayerProgressManager.Instance, "levelProgress", 40);
			EndGameProgress screen = new EndGameProgress();
			Call(screen, "Start");
			Assert.Equal("ScoreVictory +750\nScoreNoCompass +1000\nScoreSurvived +250\nScoreYourClues +400\nScoreOtherClues +200", screen.EventsLabel.text);
			// The level bar runs from the previous level and progress, 1:90, to the current 2:40.
			Assert.Equal("1:90 -> 2:40", screen.LevelBar);

			// Of the creature's three scores, the first-attempt kill score is expected to be left
			// out of the list.
			score.LocalScore = new Scoring.MonsterScore { TotemsScore = 50, SurvivorsKilledFirstAttemptScore = 30, TrapsSetOffScore = 20 };
			screen = new EndGameProgress();
			Call(screen, "Start");
			Assert.Equal("ScoreTotems +50\nScoreTrapsSetOff +20", screen.EventsLabel.text);

			// With nothing to list, the label stays empty and the events are marked finished at
			// once.
			score.LocalScore = new Scoring.MonsterScore();
			screen = new EndGameProgress();
			Call(screen, "Start");
			Assert.Equal(("", true), (screen.EventsLabel.text, Get<bool>(screen, "finishedEvents")));

			// With no current game and the level at 1000, the bar is expected to run from 1000:40
			// to 1000:0.
			GameManager.CurrentGame = null;
			Set(PlayerProgressManager.Instance, "level", 1000);
			screen = new EndGameProgress();
			Call(screen, "Start");
			Assert.Equal(("", true, "1000:40 -> 1000:0"), (screen.EventsLabel.text, Get<bool>(screen, "finishedEvents"), screen.LevelBar));
		}

		[Fact]
		public void ContinueGoesToRankedResultMatchLobbyOrMainMenu()
		{
			// Online Versus goes to RankedResult and disposes the game, and online Normal goes to
			// the match lobby. Offline goes to the main menu and clears the current game, and it
			// still does so once no game is left.
			WhiteNoisePersistentGameData persistent = new WhiteNoisePersistentGameData { IsOnline = true, GameMode = GameModes.Versus };
			GameManager.PersistentData = persistent;
			GameData game = GameManager.CurrentGame = new WhiteNoiseGameData();
			new EndGameProgress().Continue();
			Assert.Equal(("UI/Menu/RankedResult", true), (Top, game.Disposed));
			persistent.GameMode = GameModes.Normal;
			new EndGameProgress().Continue();
			Assert.Equal("UI/Menu/MatchLobby", Top);
			persistent.IsOnline = false;
			new EndGameProgress().Continue();
			Assert.Equal(("UI/Menu/MainMenu", null), (Top, GameManager.CurrentGame));
			new EndGameProgress().Continue();
			Assert.Equal("UI/Menu/MainMenu", Top);

			// Continuing from the ranked result returns to the match lobby.
			Call(new RankedResult(), "Continue");
			Assert.Equal("UI/Menu/MatchLobby", Top);
		}

		[Fact]
		public void RankedGalleryLeavesOutBigBoyAndElder()
		{
			// Outside ranked play all three survivor perks show. After Localize, BigBoy and Elder
			// are dropped, while the creature's perks are all kept.
			SurvivorDefinition survivor = new SurvivorDefinition();
			survivor.Perks.AddRange(new[] { new SurvivorPerk { Id = "BigBoy" }, new SurvivorPerk { Id = "Agility" }, new SurvivorPerk { Id = "Elder" } });
			MonsterDefinition creature = new MonsterDefinition();
			creature.Perks.AddRange(new[] { new MonsterPerk { Id = "Silent" }, new MonsterPerk { Id = "Adaptation" } });
			Assert.Equal(3, GalleryCharacterSkinHandler.GetCharacterPerks(survivor).Count);
			Localizer.Localize();
			Assert.Equal(new[] { "Agility" }, GalleryCharacterSkinHandler.GetCharacterPerks(survivor).Select(p => p.Id));
			Assert.Equal(new[] { "Silent", "Adaptation" }, GalleryCharacterSkinHandler.GetCharacterPerks(creature).Select(p => p.Id));
		}
	}
}
