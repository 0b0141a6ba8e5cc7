/*
 * Each test builds a stage in Versus or Normal mode with the Host helpers and checks what the mod
 * changes in the game's rules, perks, AI and visuals. Many tests read values twice, once before
 * and once after Localizer.Localize, and the asserts show the game's defaults first and the ranked
 * values second. Private members such as "CreatePerks", "perks" or "Update" are reached through
 * the Call, Get and Set helpers. Each assert group depends on the state left by the lines above
 * it, so the order of steps inside a test matters.
 */
using System.Collections.Generic;
using System.Linq;
using Logic.Perks;
using Logic.Perks.Monster;
using Logic.Perks.Totems;
using Milkstone.FX;
using Milkstone.Logic.Buffs;
using Milkstone.Utils;
using UnityEngine;
using Xunit;

namespace Competitive.Tests
{
	public class StageTests : Host
	{
		/// <summary>
		/// Relive is given once while the stage is playing: two late updates still leave a single
		/// Relive buff, a human creature gets none, and a stage in Loading state gets none.
		/// </summary>
		[Fact]
		public void BotCreatureGetsTheReliveBuffOnceWhilePlaying()
		{
			StageScript stage = Stage(GameModes.Versus, botCreature: true);
			Mod.OnLateUpdate();
			Mod.OnLateUpdate();
			Assert.Single(stage.Monster.Data.Instinct.Buffs, b => b.Type == BuffTypes.Relive);

			stage = Stage(GameModes.Versus);
			Mod.OnLateUpdate();
			Assert.Empty(stage.Monster.Data.Instinct.Buffs);

			stage = Stage(GameModes.Versus, botCreature: true);
			stage.State = StageScript.StageState.Loading;
			Mod.OnLateUpdate();
			Assert.Empty(stage.Monster.Data.Instinct.Buffs);
		}

		/// <summary>
		/// Before Localize every stat read returns default even with a rebalance registered. After
		/// it, a stat that is both boosted and nerfed by the same clothing stays put (the brute's
		/// Medium Power under TestHide), while the coat lifts Bravery from High to VeryHigh and
		/// drops Stealth from Medium to Low.
		/// </summary>
		[Fact]
		public void RankedStatsAddBalanceOutfitBoostAndNerf()
		{
			SurvivorDefinition hannah = new SurvivorDefinition { Id = "ClassicHannah", Bravery = SurvivorStatValues.High, Stealth = SurvivorStatValues.Medium, Speed = SurvivorStatValues.VeryLow };
			SurvivorClothingDefinition coat = new SurvivorClothingDefinition { Id = "TestCoat", BoostedStat = SurvivorStats.Bravery, NerfedStat = SurvivorStats.Stealth };
			MonsterDefinition brute = new MonsterDefinition { Id = "MonsterBrute", Power = SurvivorStatValues.Medium, Horror = SurvivorStatValues.Low };
			MonsterClothingDefinition hide = new MonsterClothingDefinition { Id = "TestHide", BoostedStat = MonsterStats.Power, NerfedStat = MonsterStats.Power };
			FlashlightDefinition flashlight = new FlashlightDefinition { Speed = SurvivorStatValues.VeryHigh, Endurance = SurvivorStatValues.High };
			// Vitality for TestCoat is changed here but only shows after Localize, where Hannah's
			// Vitality reads Low.
			Balance.Survivors.Clothing.Rebalance("TestCoat", SurvivorStats.Vitality, 1);
			Assert.Equal(default(SurvivorStatValues), hannah.GetStat(SurvivorStats.Bravery, coat));
			Assert.Equal(default(SurvivorStatValues), flashlight.GetStat(SurvivorStats.Endurance));

			Localizer.Localize();
			Assert.Equal(SurvivorStatValues.Medium, hannah.GetBaseStat(SurvivorStats.Hearing));
			Assert.Equal(SurvivorStatValues.VeryHigh, hannah.GetStat(SurvivorStats.Bravery, coat));
			Assert.Equal(SurvivorStatValues.Low, hannah.GetStat(SurvivorStats.Stealth, coat));
			// Speed is not touched by the coat, yet reads High against the VeryLow definition, so
			// the change comes from the ranked balance, not the clothing.
			Assert.Equal(SurvivorStatValues.High, hannah.GetStat(SurvivorStats.Speed, coat));
			Assert.Equal(SurvivorStatValues.Low, hannah.GetStat(SurvivorStats.Vitality, coat));
			Assert.Equal(SurvivorStatValues.VeryHigh, brute.GetBaseStat(MonsterStats.Perception));
			Assert.Equal(SurvivorStatValues.Low, brute.GetBaseStat(MonsterStats.Endurance));
			Assert.Equal(SurvivorStatValues.VeryHigh, brute.GetStat(MonsterStats.Perception, hide));
			Assert.Equal(SurvivorStatValues.Medium, brute.GetStat(MonsterStats.Power, hide));
			// The flashlight's VeryHigh Speed comes back as Medium, and an unset Bravery reads
			// Medium, once ranked values apply.
			Assert.Equal(SurvivorStatValues.Medium, flashlight.GetStat(SurvivorStats.Speed));
			Assert.Equal(SurvivorStatValues.High, flashlight.GetStat(SurvivorStats.Endurance));
			Assert.Equal(SurvivorStatValues.Medium, flashlight.GetStat(SurvivorStats.Bravery));
		}

		/// <summary>
		/// SurvivorWoundedSpeed, GoalSpawnCount and the first battery count are read before
		/// Localize and show the default values; the spawn and finale counts after it are the
		/// ranked ones.
		/// </summary>
		[Fact]
		public void MatchRulesForEveryModeRankedAndVersus()
		{
			StageScript stage = Stage(GameModes.Versus, survivors: 4);
			stage.CurrentSurvivorCount = 3;
			stage.AliveSurvivorsCount = 1;
			// One life out of three with a base of 1 gives 0.9; full lives give 1 even with a base
			// of 2.
			Assert.Equal(0.9f, GameGlobals.SurvivorWoundedSpeed(new LimitedInt(1, 3), 1f), 4);
			Assert.Equal(1f, GameGlobals.SurvivorWoundedSpeed(new LimitedInt(3, 3), 2f));
			int required = 0, special = 0;
			Assert.Equal(6, GameGlobals.GoalSpawnCount(3, GameModes.Versus, ref required, ref special));
			Assert.Equal(1, GameGlobals.ConsumibleSpawnCountByType(ConsumibleItems.Battery));

			Localizer.Localize();
			Assert.Equal(4, GameGlobals.ConsumibleSpawnCountByType(ConsumibleItems.Battery));
			Assert.Equal(2, GameGlobals.ConsumibleSpawnCountByType(ConsumibleItems.Lockpick));
			Assert.Equal(0, GameGlobals.ConsumibleSpawnCountByType(ConsumibleItems.Flashbang));
			Assert.Equal(7, GameGlobals.FinalePickCount());
			Assert.Equal(5, GameGlobals.FinaleSpawnCount(3));
			Assert.Equal(4, GameGlobals.Goals_BookSpawnCount(4));
			Assert.Equal(6, GameGlobals.Goals_RitualItemsRequired(4));
			Assert.Equal(6, GameGlobals.Goals_RitualItemsSpawnCount(2));
			// With one survivor the counts rise: 8 goals, 2 required and 2 special, against 6
			// goals for three survivors.
			Assert.Equal(8, GameGlobals.GoalSpawnCount(1, GameModes.Versus, ref required, ref special));
			Assert.Equal((2, 2), (required, special));
			GameGlobals.GoalSpawnCount(3, GameModes.Versus, ref required, ref special);
			Assert.Equal(4, required);
			// Normal mode with three survivors also gives 6 goals but splits them 3 required and 1
			// special.
			Assert.Equal(6, GameGlobals.GoalSpawnCount(3, GameModes.Normal, ref required, ref special));
			Assert.Equal((3, 1), (required, special));

			Assert.Equal(5f, GameGlobals.MonsterBaseEndurance());
			// Endurance gained per flash depends on alive survivors: 10/30 with one alive and 0.5
			// with four.
			Assert.Equal(10f / 30f, GameGlobals.MonsterEnduranceGainOnFlashAmount(), 4);
			stage.AliveSurvivorsCount = 4;
			Assert.Equal(0.5f, GameGlobals.MonsterEnduranceGainOnFlashAmount(), 4);
			stage.AliveSurvivorsCount = 2;
			Assert.Equal(0.5f, GameGlobals.MonsterSkillCooldownFactor(4));
			// Switching to Normal drops base endurance from 5 to 3 and the cooldown factor from
			// 0.5 back to 1.
			stage.GameMode = GameModes.Normal;
			Assert.Equal(3f, GameGlobals.MonsterBaseEndurance());
			Assert.Equal(1f, GameGlobals.MonsterSkillCooldownFactor(4));
		}

		/// <summary>
		/// The definition list holds a null and a Silent perk on purpose; after CreatePerks(false)
		/// only Adaptation survives, with MaxTimes 14 and Multiplier 0.05.
		/// </summary>
		[Fact]
		public void VersusCreatureStartsFullAndRebuildsItsPerks()
		{
			StageScript stage = Stage(GameModes.Versus);
			((MonsterDefinition)stage.Monster.Definition).Perks.AddRange(new MonsterPerk[] { new Silent { Id = "Silent" }, new IncreaseStatWhenBanished { Id = "Adaptation" }, null });
			TotemDefinition totems = new TotemDefinition();
			totems.Perks.AddRange(new TotemPerk[]
			{
				new ChangeMonsterStatNearTotem { Id = "Minion" }, new ChangeSurvivorStatNearTotem { Id = "Maim" }, new ChangeSurvivorStatNearTotem { Id = "Disturbing" },
				new ChangeSurvivorStatNearTotem { Id = "Unnerving" }, new ReduceSurvivorStatPerTotemsPlaced { Id = "Prostration" }, new IncreaseStatPerTotemsPlaced { Id = "Assimilation", MultiplierPerTotem = 0.02f },
				new ReduceSurvivorStatPerTotemsPlaced { Id = "Corruption", MultiplierPerTotem = 0.02f }, new MarkSurvivorsOnDetection { Id = "Telepathy" }, new TotemPerk { Id = "Other", AllowInClassicMode = false },
			});
			// A Versus creature starts with endurance 4 of 4 at VeryHigh difficulty, where Normal
			// gives a maximum of 3 at Low.
			MonsterData data = new MonsterData(stage.Monster, new MonsterClothingDefinition(), totems);
			Assert.Equal(AIDifficulties.VeryHigh, Get<AIDifficulties>(stage, "difficulty"));
			Assert.Equal((4, 4), (data.Endurance.Value, data.Endurance.MaxValue));

			Call(data, "CreatePerks", false);
			IncreaseStatWhenBanished adaptation = Assert.IsType<IncreaseStatWhenBanished>(Assert.Single(Get<List<MonsterPerkInstance>>(data, "perks")).Perk);
			Assert.Equal((14, 0.05f), (adaptation.MaxTimes, adaptation.Multiplier));
			// Totem perks are rebuilt by position, and a rebuilt perk's type can differ from its
			// definition: slot 0 is defined as ChangeMonsterStatNearTotem but comes back as
			// ChangeSurvivorStatNearTotem cutting survivor Speed by 0.5 within 24.
			Perk[] perks = Get<List<TotemPerkInstance>>(data, "totemPerks").Select(p => p.Perk).ToArray();
			ChangeSurvivorStatNearTotem minion = Assert.IsType<ChangeSurvivorStatNearTotem>(perks[0]);
			Assert.Equal((24f, 0.5f, SurvivorData.BuffedStats.Speed), (minion.Distance, minion.Multiplier, minion.Stat));
			ReduceSurvivorStatPerTotemsPlaced maim = Assert.IsType<ReduceSurvivorStatPerTotemsPlaced>(perks[1]);
			Assert.Equal((0.005f, 4, 1000), (maim.MultiplierPerTotem, maim.Stats.Length, maim.MaxTotems));
			ReduceSurvivorStatPerTotemsPlaced disturbing = Assert.IsType<ReduceSurvivorStatPerTotemsPlaced>(perks[2]);
			Assert.Equal((0.075f, SurvivorData.BuffedStats.LightSource), (disturbing.MultiplierPerTotem, disturbing.Stats.Single()));
			ChangeSurvivorStatNearTotem unnerving = Assert.IsType<ChangeSurvivorStatNearTotem>(perks[3]);
			Assert.Equal((24f, 0.7f, SurvivorData.BuffedStats.EnduranceDrained), (unnerving.Distance, unnerving.Multiplier, unnerving.Stat));
			IncreaseStatPerTotemsPlaced prostration = Assert.IsType<IncreaseStatPerTotemsPlaced>(perks[4]);
			Assert.Equal((0.00666f, MonsterData.BuffedStats.Speed), (prostration.MultiplierPerTotem, prostration.Stat));
			IncreaseStatPerTotemsPlaced assimilation = Assert.IsType<IncreaseStatPerTotemsPlaced>(perks[5]);
			// Assimilation's 0.02 per totem from the definition is replaced by 0.04, with soft cap
			// and totem cap both 1000.
			Assert.Equal((0.04f, 0.04f, 1000, 1000), (assimilation.MultiplierPerTotem, assimilation.MultiplierPerTotemOverMax, assimilation.MaxSoftCap, assimilation.MaxTotems));
			ReduceSurvivorStatPerTotemsPlaced corruption = Assert.IsType<ReduceSurvivorStatPerTotemsPlaced>(perks[6]);
			Assert.Equal((0.04f, 0.04f, 1000), (corruption.MultiplierPerTotem, corruption.MultiplierPerTotemOverMax, corruption.MaxSoftCap));
			Assert.Equal(12f, Assert.IsType<MarkSurvivorsOnDetection>(perks[7]).Duration);
			// "Other" is left as the definition gave it, at the end of the list.
			Assert.Equal("Other", perks[8].Id);
			Assert.False(data.EmitRoamingSounds);
			Assert.Equal(1.1f, data.GetBuffedStat(MonsterData.BuffedStats.RecoverInvisibility).Value, 4);

			// With true, 17 totem perk instances are created instead of the nine defined.
			Call(data, "CreatePerks", true);
			Assert.Equal(17, Get<List<TotemPerkInstance>>(data, "totemPerks").Count);
			// In Versus the auto balance boost stays 0 whatever value is passed.
			data.SetAutoBalanceBoost(2f);
			Assert.Equal(0f, data.AutoBalanceBoost);

			stage = Stage(GameModes.Normal);
			data = new MonsterData(stage.Monster, new MonsterClothingDefinition(), new TotemDefinition());
			Assert.Equal((3, AIDifficulties.Low), (data.Endurance.MaxValue, Get<AIDifficulties>(stage, "difficulty")));
		}

		/// <summary>
		/// With everything at its starting positions no totem is placed. After survivor 0 moves to
		/// x=30 placement is still refused while the creature is losing endurance, and goes ahead
		/// once that clears.
		/// </summary>
		[Fact]
		public void BotCreatureHoldsTotemsNearSurvivorsAndFollowsThePortalAfterTeleport()
		{
			StageScript stage = Stage(GameModes.Versus, survivors: 3, botCreature: true);
			MonsterData data = stage.Monster.Data;
			data.StartPlaceTotem();
			Assert.False(data.TotemBeingPlaced);
			stage.Survivors[0].transform.position = new Vector3(30f, 0f, 0f);
			data.IsLosingEndurance = true;
			data.StartPlaceTotem();
			Assert.False(data.TotemBeingPlaced);
			data.IsLosingEndurance = false;
			data.StartPlaceTotem();
			Assert.True(data.TotemBeingPlaced);

			// The bot movement is attached by hand and put in Waiting so the teleport handling has
			// a state to change.
			MonsterBotEntityMovement movement = new MonsterBotEntityMovement { Controller = stage.Monster };
			stage.Monster.Movement = movement;
			Set(movement, "state", MonsterBotEntityMovement.MonsterStates.Waiting);
			stage.IsFinale = true;
			stage.FinalePortal.transform.position = new Vector3(42f, 0f, 0f);
			// A Summoned teleport leaves the bot without a target; only a Finale teleport picks
			// one.
			data.Teleported(MonsterData.TeleportReason.Summoned);
			Assert.Null(Get<SurvivorController>(movement, "targetSurvivor"));
			stage.Survivors[1].Data.IsAlive = false;
			// With survivor 1 dead, survivor 0, 12 units from the portal at x=42, becomes the
			// target and the bot switches to chasing.
			data.Teleported(MonsterData.TeleportReason.Finale);
			Assert.Same(stage.Survivors[0], Get<SurvivorController>(movement, "targetSurvivor"));
			Assert.Equal(MonsterBotEntityMovement.MonsterStates.ChasingSurvivor, Get<MonsterBotEntityMovement.MonsterStates>(movement, "state"));
		}

		/// <summary>
		/// BigBoy and Elder are dropped by CreatePerks; Agility gets 1.2, Deaf 0.7 and Hacker its
		/// own instance type with an item multiplier of 1.
		/// </summary>
		[Fact]
		public void VersusSurvivorPerksIntervalsAndItems()
		{
			StageScript stage = Stage(GameModes.Versus, survivors: 4);
			stage.AliveSurvivorsCount = 3;
			SurvivorController survivor = stage.Survivors[0];
			((SurvivorDefinition)survivor.Definition).Perks.AddRange(new SurvivorPerk[] { new SurvivorPerk { Id = "BigBoy" }, new SurvivorPerk { Id = "Elder" }, new Agility { Id = "Agility" }, new SurvivorStatModifier { Id = "Deaf" }, new Hacker { Id = "Hacker" } });
			SurvivorData data = survivor.Data;
			Call(data, "CreatePerks", false);
			List<SurvivorPerkInstance> created = Get<List<SurvivorPerkInstance>>(data, "perks");
			Assert.Equal(new[] { "Agility", "Deaf", "Hacker" }, created.Select(p => p.Perk.Id));
			Assert.Equal(1.2f, ((Agility)created[0].Perk).Multiplier);
			Assert.Equal(0.7f, ((SurvivorStatModifier)created[1].Perk).Multiplier);
			Assert.IsType<Hacker.Instance>(created[2]);
			Assert.Equal(1f, ((Hacker)created[2].Perk).ItemEffectMultiplier);

			// Versus intervals; being a ghost with a shout penalty raises the compass to 120 and
			// shout to 60.
			Assert.Equal((90f, 80f, 60f, 10f), (data.CompassUseInterval, data.GhostLightInterval, data.LightstickInterval, data.ShoutInterval));
			data.IsGhost = true;
			Set(data, "shoutPenalty", true);
			Assert.Equal((120f, 60f), (data.CompassUseInterval, data.ShoutInterval));

			data.ConsumibleItemEffectiveness = new BuffedFloat(1.5f);
			data.Lives.Value = 2;
			// In Versus with two lives a Bandana resets the used effectiveness to 1 and does not
			// raise max lives above 2, while a Battery keeps the 1.5 effectiveness.
			data.UsedConsumibleItem(ConsumibleItems.Bandana);
			Assert.Equal(1f, data.UsedItemEffectiveness);
			Assert.Equal(1.5f, data.ConsumibleItemEffectiveness.Value);
			Assert.Equal(2, data.Lives.MaxValue);
			data.UsedConsumibleItem(ConsumibleItems.Battery);
			Assert.Equal((1.5f, 2), (data.UsedItemEffectiveness, data.Lives.MaxValue));
			data.SetAutoBalanceBoost(2f);
			Assert.Equal(0f, data.AutoBalanceBoost);

			// In Normal the same ghost with penalty gets 60 and 30, and a Bandana at one life
			// keeps the 1.5 effectiveness.
			stage.GameMode = GameModes.Normal;
			Assert.Equal((60f, 30f), (data.CompassUseInterval, data.ShoutInterval));
			data.Lives.Value = 1;
			data.UsedConsumibleItem(ConsumibleItems.Bandana);
			Assert.Equal((1.5f, 2), (data.UsedItemEffectiveness, data.Lives.MaxValue));
		}

		/// <summary>
		/// StartGame clears the invalid flag and the AI leader first, then flags the match as
		/// invalid for a bot creature, a single survivor, or two bot survivors out of three.
		/// </summary>
		[Fact]
		public void StartGameResetsAndMarksInvalidMatches()
		{
			StageScript stage = Stage(GameModes.Versus);
			Global.IsInvalid = true;
			AI.Leader = stage.Survivors[0];
			stage.StartGame();
			Assert.False(Global.IsInvalid);
			Assert.Null(AI.Leader);

			Stage(GameModes.Versus, botCreature: true).StartGame();
			Assert.True(Global.IsInvalid);
			Stage(GameModes.Versus, survivors: 1).StartGame();
			Assert.True(Global.IsInvalid);
			stage = Stage(GameModes.Versus, survivors: 3);
			stage.Survivors[1].IsBot = stage.Survivors[2].IsBot = true;
			stage.StartGame();
			Assert.True(Global.IsInvalid);
		}

		/// <summary>
		/// With the creature as local character and a goal cleared, the ghost survivor's renderer
		/// is hidden and only far totems without detections, open goals and unpicked keys are
		/// highlighted.
		/// </summary>
		[Fact]
		public void VersusUpdateHidesGhostsAndHighlightsForTheCreature()
		{
			StageScript stage = Stage(GameModes.Versus, survivors: 3);
			stage.LocalCharacter = stage.Monster;
			stage.ClearedGoals = 1;
			stage.Survivors[1].Data.IsGhost = true;
			Renderer ghost = stage.Survivors[1].gameObject.AddComponent<Renderer>();
			Renderer alive = stage.Survivors[2].gameObject.AddComponent<Renderer>();
			Totem near = new Totem(), far = new Totem(), detecting = new Totem();
			// The detecting totem sits as far away as the far one, so only its detected survivor
			// keeps its highlight off.
			far.transform.position = detecting.transform.position = new Vector3(0f, 0f, 30f);
			detecting.DetectedSurvivors.Add(stage.Survivors[0]);
			stage.Totems.AddRange(new[] { near, far, detecting });
			GoalInstance open = new GoalInstance(), cleared = new GoalInstance { IsCleared = true };
			stage.Goals.AddRange(new[] { open, cleared });
			FinaleKeyInstance key = new FinaleKeyInstance(), picked = new FinaleKeyInstance { IsPicked = true };
			stage.FinaleKeys.AddRange(new[] { key, picked });
			MonoBehaviour[] all = { near, far, detecting, open, cleared, key, picked };
			HighlighterHelper[] lights = all.Select(o => o.gameObject.AddComponent<HighlighterHelper>()).ToArray();

			Call(stage, "Update");
			Assert.False(Global.IsInvalid);
			Assert.Equal((false, true), (ghost.enabled, alive.enabled));
			Assert.Equal(new[] { false, true, false, true, false, true, false }, lights.Select(l => l.IsOn));
			// Far totems light up green and finale keys white.
			Assert.Equal(new Color(0, 1, 0.25f), lights[1].Color);
			Assert.Equal(new Color(1, 1, 1), lights[5].Color);

			// Seen from a survivor, ghost renderers are left alone, and a bot creature with no
			// goals cleared marks the match invalid.
			stage.LocalCharacter = stage.Survivors[1];
			ghost.enabled = true;
			stage.Monster.IsBot = true;
			stage.ClearedGoals = 0;
			Call(stage, "Update");
			Assert.True(ghost.enabled);
			Assert.True(Global.IsInvalid);
		}

		/// <summary>
		/// Default ambience starts the jukebox; after Localize the same Start and update leave it
		/// stopped, with Updates reading 1 both times.
		/// </summary>
		[Fact]
		public void RankedAmbienceAndVersusCreatureCompass()
		{
			JukeboxScript.Instance = new JukeboxScript();
			GameAmbienceClassic ambience = new GameAmbienceClassic();
			Call(ambience, "Start");
			Call(ambience, "updateAmbience");
			Assert.Equal((true, 1), (JukeboxScript.Instance.IsPlaying, ambience.Updates));
			Localizer.Localize();
			Call(ambience, "Start");
			Call(ambience, "updateAmbience");
			Assert.Equal((false, 1), (JukeboxScript.Instance.IsPlaying, ambience.Updates));

			// The compass has 4 slices for a survivor and 3 for the creature, with a 10 second
			// ping and a 0.4 spread.
			StageScript stage = Stage(GameModes.Versus);
			GameCompass compass = new GameCompass();
			Call(compass, "Start");
			Assert.Equal(4, compass.Slices);
			stage.LocalCharacter = stage.Monster;
			Call(compass, "Start");
			Assert.Equal((3, 10f), (compass.Slices, compass.PingLifetime));
			Assert.Equal(0.4f, compass.Spread, 4);
		}

		/// <summary>
		/// A bang 9 units from the creature is thrown with a force of 9, waits 1.5 seconds, flashes
		/// the creature on behalf of its thrower and then deactivates; at 11 units nothing is
		/// flashed.
		/// </summary>
		[Fact]
		public void RankedFlashbangIsThrownThenStunsAVisibleCreatureWithinTen()
		{
			StageScript stage = Stage(GameModes.Versus);
			Localizer.Localize();
			Flashbang bang = new Flashbang();
			Rigidbody body = bang.gameObject.AddComponent<Rigidbody>();
			Set(bang, "survivor", stage.Survivors[0]);
			bang.transform.position = new Vector3(9f, 0f, 0f);
			float thrown = Time.time;
			Call(bang, "Start");
			Assert.Equal(9f, body.Force.magnitude, 3);
			Assert.Equal(thrown, Get<float>(bang, "startTime"));
			Assert.Equal(thrown + 1.5f, Time.time, 3);
			Assert.Same(stage.Survivors[0], stage.Monster.Data.FlashedBy);
			Assert.False(bang.gameObject.activeSelf);

			stage = Stage(GameModes.Versus);
			bang = new Flashbang();
			bang.transform.position = new Vector3(11f, 0f, 0f);
			Call(bang, "Start");
			Assert.False(stage.Monster.Data.IsFlashed);
		}

		/// <summary>
		/// The character at (10, 0, 10) puts the camera at (10, 2, 5); raising the pitch to 60
		/// lifts it to a height of 3 while it stays 5 behind.
		/// </summary>
		[Fact]
		public void CameraSitsBehindTheLocalCharacter()
		{
			StageScript stage = Stage(GameModes.Normal);
			stage.LocalCharacter.transform.position = new Vector3(10f, 0f, 10f);
			MilkFirstPersonCamera camera = new MilkFirstPersonCamera { PitchLimits = { UpperLimit = 60f, LowerLimit = 60f }, HeadOffset = { LookOffset = 1f } };
			camera.Update();
			Assert.Equal(new Vector3(10f, 2f, 5f), camera.Camera.transform.position);
			Set(camera, "currentPitch", 60f);
			camera.Update();
			Assert.Equal(new Vector3(10f, 3f, 5f), camera.Camera.transform.position);
		}
	}
}
