/*
 * Checks bot behaviour on stages laid out by Host.Stage. It covers the creature bot's pathing and
 * target switching, topping up ranked matches with bot survivors, the order of goals the survivor
 * bots follow, and which objects a bot may interact with. Each test drives the game's methods
 * through Host's reflection helpers Call, Get and Set, then asserts on private fields such as
 * state, currentPath and targetGoal. Survivors stand 20 units apart from x = 20, so their expected
 * positions are 20, 40 and 60. Host's constructor resets AI and the static game state before each
 * test.
 */
using System.Collections.Generic;
using System.Linq;
using Pathfinding;
using UnityEngine;
using Xunit;
using States = SurvivorBotEntityMovement.SurvivorStates;

namespace Competitive.Tests
{
	public class BotTests : Host
	{
		[Fact]
		public void CreatureBotNeverTeleportsAndPathsToItsTargetOrWanders()
		{
			// Versus with the default two survivors, at x = 20 and 40, and the creature at the
			// origin.
			StageScript stage = Stage(GameModes.Versus);
			MonsterBotEntityMovement bot = new MonsterBotEntityMovement { Controller = stage.Monster };
			// doTeleport is forced true, yet the Teleport property must still read false, so the
			// creature bot never teleports whatever that field holds.
			Set(bot, "doTeleport", true);
			Assert.False(bot.Teleport);
			// With no target survivor, a Waiting bot that updates its follow path is expected to
			// fall back to Wandering.
			Set(bot, "state", MonsterBotEntityMovement.MonsterStates.Waiting);
			Call(bot, "UpdateFollowSurvivorPath");
			Assert.Equal(MonsterBotEntityMovement.MonsterStates.Wandering, Get<MonsterBotEntityMovement.MonsterStates>(bot, "state"));

			// Survivors[1] stands at x = 40, so both the path end and targetPosition must be (40,
			// 0, 0), and doTeleport keeps the true set above.
			Set(bot, "targetSurvivor", stage.Survivors[1]);
			Call(bot, "UpdateFollowSurvivorPath");
			Assert.Equal(new Vector3(40f, 0f, 0f), Get<ABPath>(bot, "currentPath").endPoint);
			Assert.Equal(new Vector3(40f, 0f, 0f), Get<Vector3?>(bot, "targetPosition"));
			Assert.True(Get<bool>(bot, "doTeleport"));
		}

		[Fact]
		public void CreatureBotSwitchesTargetsByItsRules()
		{
			// Three survivors at x = 20, 40 and 60, so near, middle and far name their distance
			// from the creature at the origin.
			StageScript stage = Stage(GameModes.Versus, survivors: 3);
			SurvivorController near = stage.Survivors[0], middle = stage.Survivors[1], far = stage.Survivors[2];
			MonsterBotEntityMovement bot = new MonsterBotEntityMovement { Controller = stage.Monster };
			// StartFollowSurvivor returns whether the bot took the survivor as its new target, and
			// Follow unboxes that result.
			bool Follow(SurvivorController survivor) => (bool)Call(bot, "StartFollowSurvivor", survivor);
			Set(bot, "state", MonsterBotEntityMovement.MonsterStates.Calling);
			// From Calling, taking the middle survivor switches the bot to ChasingSurvivor and
			// paths it to x = 40.
			Assert.True(Follow(middle));
			Assert.Equal(MonsterBotEntityMovement.MonsterStates.ChasingSurvivor, Get<MonsterBotEntityMovement.MonsterStates>(bot, "state"));
			Assert.Equal(new Vector3(40f, 0f, 0f), Get<ABPath>(bot, "currentPath").endPoint);
			// Asking for the current target again is refused, the nearer survivor is taken, and
			// the farther one is refused.
			Assert.False(Follow(middle));
			Assert.True(Follow(near));
			Assert.False(Follow(far));
			Assert.Same(near, Get<SurvivorController>(bot, "targetSurvivor"));
			Assert.Equal(new Vector3(60f, 0f, 0f), Get<Vector3?>(bot, "targetPosition"));
			// With its Lives lowered to 1, the middle survivor is preferred over the nearer
			// current target. A survivor at 0 Lives is then preferred in turn, even though it
			// stands farthest, at x = 60.
			middle.Data.Lives.Value = 1;
			Assert.True(Follow(middle));
			far.Data.Lives.Value = 0;
			Assert.True(Follow(far));
			// With the 0-Lives survivor as target, the near survivor at default Lives is refused,
			// and a Banished bot takes no target at all.
			Assert.False(Follow(near));
			Set(bot, "state", MonsterBotEntityMovement.MonsterStates.Banished);
			Assert.False(Follow(middle));
		}

		[Fact]
		public void RankedStartGameTopsUpToFourSurvivorsWithBots()
		{
			// The static character and clothing lists are cleared, so A to D are the only
			// characters the bots can be given.
			CharacterManager.Characters.Clear();
			CharacterManager.Clothing.Clear();
			CharacterManager.Flashlights.Add(new FlashlightDefinition { ColorVariations = 2 });
			foreach (string id in new[] { "A", "B", "C", "D" })
			{
				CharacterManager.Characters.Add(new SurvivorDefinition { Id = id });
				CharacterManager.Clothing.Add(new ClothingDefinition { Id = id + "Outfit", CharacterId = id });
			}
			List<PlayerSpawnData> spawns = new List<PlayerSpawnData>();
			// Rebuilds the same three spawns: the creature plus survivors wearing A's and B's
			// outfits. StartGame appends to the list it was handed, as the asserts read spawns
			// back, so the list is refilled before each start.
			void Players()
			{
				spawns.Clear();
				spawns.Add(new PlayerSpawnData(1, 1000, new ClothingDefinition { CharacterId = "Monster" }, null, 0, Teams.Monster, LightstickColors.White, 7));
				spawns.Add(new PlayerSpawnData(2, 1000, CharacterManager.Clothing[0], null, 0, Teams.Survivors, LightstickColors.White, 7));
				spawns.Add(new PlayerSpawnData(3, 1000, CharacterManager.Clothing[1], null, 0, Teams.Survivors, LightstickColors.White, 7));
			}
			Players();
			// Before Localizer.Localize no bots join, and the three players keep spawn points 0, 1
			// and 2.
			new MilkNetworkManager().StartGame(new StartGameMessage(spawns));
			Assert.Equal(new byte[] { 0, 1, 2 }, spawns.Select(s => Get<byte>(s, "spawnPoint")));

			Localizer.Localize();
			Players();
			new MilkNetworkManager().StartGame(new StartGameMessage(spawns));
			// After Localize, two bot survivors are appended to make four survivors in all. They
			// get player ids 100 and 101 and spawn points 2 and 3.
			Assert.Equal(new byte[] { 0, 1, 2, 2, 3 }, spawns.Select(s => Get<byte>(s, "spawnPoint")));
			PlayerSpawnData[] bots = spawns.Skip(3).ToArray();
			Assert.Equal(new byte[] { 100, 101 }, bots.Select(s => Get<byte>(s, "playerId")));
			Assert.All(bots, s => Assert.Equal(Teams.Survivors, Get<Teams>(s, "team")));
			// The bots get the characters no human took, C and D; sorting makes the check
			// independent of which bot got which.
			Assert.Equal(new[] { "C", "D" }, bots.Select(s => Get<ClothingDefinition>(s, "clothing").CharacterId).OrderBy(id => id));
		}

		[Fact]
		public void SurvivorBotsRescueFleeChargeTakeKeysLeadAndFollowInThatOrder()
		{
			// Three bot survivors at x = 20, 40 and 60, with the creature at the origin.
			StageScript stage = Stage(GameModes.Versus, survivors: 3, botSurvivors: true);
			SurvivorController first = stage.Survivors[0], second = stage.Survivors[1], third = stage.Survivors[2];
			Vector3 creature = stage.Monster.transform.position;
			object[] args = null;
			// Reflection copies by-reference results back into the array it was given, so args is
			// rebuilt on every call and read afterwards: args[0] and args[1] hold what
			// GetNextBotPath wrote. The (9, 9, 9) input only shows whether the call replaced it.
			ABPath Next(SurvivorController survivor)
			{
				args = new object[] { 0f, (Vector3?)new Vector3(9f, 9f, 9f) };
				return (ABPath)Call(survivor.Movement, "GetNextBotPath", args);
			}
			States State(SurvivorController survivor) => Get<States>(survivor.Movement, "state");
			bool Sprint(SurvivorController survivor) => Get<bool>(survivor.Movement, "sprint");
			GameObject Target(SurvivorController survivor) => Get<GameObject>(survivor.Movement, "targetGoal");

			// The first bot to ask becomes AI.Leader and heads for the goal at x = 100, writing 1
			// and the goal position into args.
			stage.NearestBotGoal = new GameObject("Goal");
			stage.NearestBotGoal.transform.position = new Vector3(100f, 0f, 0f);
			Assert.Equal(new Vector3(100f, 0f, 0f), Next(first).endPoint);
			Assert.Same(first, AI.Leader);
			Assert.Equal((States.MovingTowardsGoal, 1f, new Vector3(100f, 0f, 0f)), (State(first), args[0], args[1]));
			// The second bot sprints after the leader, so its path ends at the leader's x = 20.
			Assert.Equal(new Vector3(20f, 0f, 0f), Next(second).endPoint);
			Assert.Equal((States.Following, true), (State(second), Sprint(second)));

			// The picked key is expected to be skipped. The second bot, at 40, takes the key at
			// 70. The third, at 60, takes the key at 80 although 70 is nearer to it, while the
			// second targets 70.
			FinaleKeyInstance key = new FinaleKeyInstance(), other = new FinaleKeyInstance(), picked = new FinaleKeyInstance { IsPicked = true };
			key.transform.position = new Vector3(70f, 0f, 0f);
			other.transform.position = new Vector3(80f, 0f, 0f);
			stage.FinaleKeys.AddRange(new[] { picked, key, other });
			stage.IsFinale = true;
			Assert.Equal(new Vector3(70f, 0f, 0f), Next(second).endPoint);
			Assert.Equal(new Vector3(80f, 0f, 0f), Next(third).endPoint);
			Assert.Equal((States.MovingTowardsGoal, other.gameObject), (State(third), Target(third)));

			// While the creature is catching the third survivor, the leader sprints to the
			// creature's own position with the creature as its target, and the second bot keeps to
			// its key.
			stage.Monster.Data.State = MonsterData.MonsterStates.CatchingSurvivor;
			stage.Monster.Data.CaughtSurvivor = third.Data;
			Assert.Equal(creature, Next(first).endPoint);
			Assert.Equal((States.MovingTowardsPoint, true, stage.Monster.gameObject), (State(first), Sprint(first), Target(first)));
			Assert.Equal(new Vector3(70f, 0f, 0f), Next(second).endPoint);
			stage.Monster.Data.State = MonsterData.MonsterStates.Roaming;

			// A bot that sees the creature flees: its path must end more than 40 units from the
			// creature, with 10 and null written into args.
			second.Data.CurrentMonsterVisibility = 1f;
			FleePath flee = Assert.IsType<FleePath>(Next(second));
			Assert.True(Vector3.Distance(flee.endPoint, creature) > 40f);
			Assert.Equal((States.Fleeing, true, 10f, null), (State(second), Sprint(second), args[0], args[1]));
			second.Data.CurrentMonsterVisibility = 0f;
			// The first bot stays within 24 of the creature, so the others flee with it.
			Assert.IsType<FleePath>(Next(third));
			// At x = 10, the leader that sees the creature heads for it instead of fleeing. It
			// writes 0.5, and its stored visibility is reset to 0.
			first.transform.position = new Vector3(10f, 0f, 0f);
			first.Data.CurrentMonsterVisibility = 1f;
			Assert.Equal(creature, Next(first).endPoint);
			Assert.Equal((States.MovingTowardsPoint, 0.5f, 0f), (State(first), args[0], Get<float>(first.Data, "currentMonsterVisibility")));

			// At x = 30 the leader is more than 24 from the creature, so the third bot goes back
			// to its key at 80, and CreatureSeen stays false.
			first.transform.position = new Vector3(30f, 0f, 0f);
			Assert.Equal(new Vector3(80f, 0f, 0f), Next(third).endPoint);
			Assert.False(Patches.SurvivorBotEntityMovementPatch.CreatureSeen);
			// Once the leader is dead, the next bot to ask, the second, becomes AI.Leader; a ghost
			// gets no path at all.
			first.Data.IsAlive = false;
			Next(second);
			Assert.Same(second, AI.Leader);
			third.Data.IsGhost = true;
			Assert.Null(Next(third));
		}

		[Fact]
		public void BotsInteractAndTheLeaderHidesTheCreatureByTheirComments()
		{
			// Two bot survivors; the leader's Interact decides whether it uses the object its Body
			// currently offers.
			StageScript stage = Stage(GameModes.Versus, survivors: 2, botSurvivors: true);
			SurvivorController leader = stage.Survivors[0], follower = stage.Survivors[1];
			SurvivorBotEntityMovement movement = (SurvivorBotEntityMovement)leader.Movement;
			Assert.False(movement.Interact);
			// A plain object may be used. In the finale, an object that a follower holds as its
			// targetGoal is refused to the leader, while another object is still allowed.
			GameObject key = new GameObject("Key");
			leader.Body.InteractableObject = key;
			Assert.True(movement.Interact);
			stage.IsFinale = true;
			Set(follower.Movement, "targetGoal", key);
			Assert.False(movement.Interact);
			leader.Body.InteractableObject = new GameObject("Door");
			Assert.True(movement.Interact);
			// These are all refused: a finale key that another survivor is already opening, an
			// item while a consumible is held, and an item another survivor is picking.
			follower.Data.FinaleKeyBeingOpened = new FinaleKeyInstance();
			leader.Body.InteractableObject = follower.Data.FinaleKeyBeingOpened.gameObject;
			Assert.False(movement.Interact);
			PickableConsumible item = new GameObject("Item").AddComponent<PickableConsumible>();
			leader.Body.InteractableObject = item.gameObject;
			Assert.True(movement.Interact);
			leader.Data.CurrentConsumibleItem = ConsumibleItems.Bandana;
			Assert.False(movement.Interact);
			leader.Data.CurrentConsumibleItem = null;
			follower.Data.ConsumibleBeingPicked = item;
			Assert.False(movement.Interact);

			// Both survivors stand 10 units from the creature at the origin with full visibility.
			// Read back, the leader's visibility is 0 while the follower's stays 1. A flashed
			// creature, or the leader moved to x = 16, leaves the leader's at 1.
			AI.Leader = leader;
			leader.transform.position = follower.transform.position = new Vector3(10f, 0f, 0f);
			leader.Data.CurrentMonsterVisibility = follower.Data.CurrentMonsterVisibility = 1f;
			Assert.Equal((0f, 1f), (leader.Data.CurrentMonsterVisibility, follower.Data.CurrentMonsterVisibility));
			stage.Monster.Data.IsFlashed = true;
			Assert.Equal(1f, leader.Data.CurrentMonsterVisibility);
			stage.Monster.Data.IsFlashed = false;
			leader.transform.position = new Vector3(16f, 0f, 0f);
			Assert.Equal(1f, leader.Data.CurrentMonsterVisibility);
		}
	}
}
