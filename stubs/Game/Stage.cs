// Stands in for the game: its stage, characters, their data, definitions and perks. A plain
// stand-in, not a rebuild: plain fields hold the state; a body is the plain effect or empty.
using System.Collections.Generic;
using System.Linq;
using Milkstone.Logic.Buffs;
using Milkstone.Utils;
using UnityEngine;

public enum Teams { Survivors, Monster }

public enum GameModes { Normal, Classic, Versus }

public enum LightstickColors { White, Red, Green, Blue }

public enum AIDifficulties { Low, Medium, High, VeryHigh }

public enum SurvivorStatValues { VeryLow, Low, Medium, High, VeryHigh }

public enum SurvivorStats { Bravery, Endurance, Exploration, Flashlight, Speed, Stealth, Vitality, Hearing }

public enum MonsterStats { Totems, Speed, Instinct, Resistance, Power, Strength, Horror, Endurance, Perception }

public enum ConsumibleItems { Bandana, Battery, Tape, Radio, PlayingCards, Lockpick, DirtyWrench, Flashbang }

public class StageScript : MonoBehaviour
{
	public enum StageState { Loading, Playing, Ended }

	public static StageScript Instance;
	public StageState State;
	public GameModes GameMode;
	public MonsterController Monster;
	public EntityController LocalCharacter;
	public List<SurvivorController> Survivors = new List<SurvivorController>();
	public List<Totem> Totems = new List<Totem>();
	public List<GoalInstance> Goals = new List<GoalInstance>();
	public List<FinaleKeyInstance> FinaleKeys = new List<FinaleKeyInstance>();
	public int InitialSurvivorCount;
	public int CurrentSurvivorCount;
	public int AliveSurvivorsCount;
	public int ClearedGoals;
	public bool IsFinale;
	public GameObject FinalePortal = new GameObject("FinalePortal");
	public GameObject NearestBotGoal;
	AIDifficulties difficulty;

	public GameObject GetNearestBotGoal(Vector3 position) => NearestBotGoal;

	public void StartGame()
	{
		State = StageState.Playing;
	}

	void Update() { }
}

public class EntityMovement : MonoBehaviour { }

public class EntityController : MonoBehaviour
{
	public bool IsBot;
	public EntityMovement Movement;
	public CharacterDefinition Definition;
}

public class MonsterController : EntityController
{
	public MonsterData Data;
}

public class SurvivorController : EntityController
{
	public class SurvivorBody
	{
		public GameObject InteractableObject;
	}

	public SurvivorData Data;
	public SurvivorBody Body = new SurvivorBody();
}

public class Totem : MonoBehaviour
{
	public List<SurvivorController> DetectedSurvivors = new List<SurvivorController>();
}

public class GoalInstance : MonoBehaviour
{
	public bool IsCleared;
}

public class FinaleKeyInstance : MonoBehaviour
{
	public bool IsPicked;
}

public class PickableConsumible : MonoBehaviour { }

public class MonsterData
{
	public enum TeleportReason { Summoned, Banished, Finale }
	public enum MonsterStates { Roaming, CatchingSurvivor }
	public enum BuffedStats { Speed, Instinct, RecoverInvisibility }

	public readonly MonsterController Controller;
	MonsterDefinition characterDefinition;
	TotemDefinition totemDefinition;
	List<MonsterPerkInstance> perks = new List<MonsterPerkInstance>();
	List<TotemPerkInstance> totemPerks = new List<TotemPerkInstance>();
	readonly Dictionary<BuffedStats, BuffedFloat> buffedStats = new Dictionary<BuffedStats, BuffedFloat>();
	public LimitedInt Endurance = new LimitedInt(3, 3);
	public bool EmitRoamingSounds = true;
	public float AutoBalanceBoost;
	public MonsterStates State;
	public SurvivorData CaughtSurvivor;
	public bool IsLosingEndurance, IsInvisible, IsFlashed, IsDizzy, HasDizzyImmunity, UnderDirectLight, TotemBeingPlaced, HighlightingDisabled, IsCatchingOrTeleporting;
	public float FlashlightVisibility;
	public SurvivorController FlashedBy;

	public MonsterData(MonsterController controller, MonsterClothingDefinition clothing, TotemDefinition totem)
	{
		Controller = controller;
		characterDefinition = controller.Definition as MonsterDefinition;
		totemDefinition = totem;
	}

	public BuffedFloat Instinct => GetBuffedStat(BuffedStats.Instinct);

	public BuffedFloat GetBuffedStat(BuffedStats stat)
	{
		if (!buffedStats.ContainsKey(stat)) buffedStats[stat] = new BuffedFloat(1f);
		return buffedStats[stat];
	}

	protected void CreatePerks(bool classicMode)
	{
		foreach (MonsterPerk perk in characterDefinition.Perks) perks.Add(perk.CreateInstance(this));
		foreach (TotemPerk perk in totemDefinition.Perks) totemPerks.Add(perk.CreateInstance(this));
	}

	public void SetAutoBalanceBoost(float boost)
	{
		AutoBalanceBoost = boost;
	}

	public void Teleported(TeleportReason reason) { }

	public void StartPlaceTotem()
	{
		TotemBeingPlaced = true;
	}

	public void FlashbangHit(SurvivorController survivor)
	{
		IsFlashed = true;
		FlashedBy = survivor;
	}
}

public class SurvivorData
{
	public enum BuffedStats { Speed, WalkSpeed, SprintSpeed, TimeToRegainControlAfterHit, EnduranceDrained, LightSource }

	public readonly SurvivorController Controller;
	SurvivorDefinition characterDefinition;
	List<SurvivorPerkInstance> perks = new List<SurvivorPerkInstance>();
	bool shoutPenalty;
	float currentMonsterVisibility;
	public bool IsGhost;
	public bool IsAlive = true;
	public LimitedInt Lives = new LimitedInt(3, 3);
	public BuffedFloat ConsumibleItemEffectiveness = new BuffedFloat(1f);
	public float UsedItemEffectiveness;
	public float AutoBalanceBoost;
	public ConsumibleItems? CurrentConsumibleItem;
	public PickableConsumible ConsumibleBeingPicked;
	public FinaleKeyInstance FinaleKeyBeingOpened;

	public SurvivorData(SurvivorController controller, SurvivorClothingDefinition clothing, FlashlightDefinition flashlight)
	{
		Controller = controller;
		characterDefinition = controller.Definition as SurvivorDefinition;
	}

	public int LivesLeft => Lives.Value;
	public float CompassUseInterval => 60f;
	public float GhostLightInterval => 60f;
	public float LightstickInterval => 30f;
	public float ShoutInterval => 30f;

	public float CurrentMonsterVisibility
	{
		get => currentMonsterVisibility;
		set => currentMonsterVisibility = value;
	}

	protected void CreatePerks(bool classicMode)
	{
		foreach (SurvivorPerk perk in characterDefinition.Perks) perks.Add(perk.CreateInstance(this));
	}

	public void SetAutoBalanceBoost(float boost)
	{
		AutoBalanceBoost = boost;
	}

	/// <summary>
	/// The item takes effect at the current effectiveness and is spent.
	/// </summary>
	public void UsedConsumibleItem(ConsumibleItems item)
	{
		UsedItemEffectiveness = ConsumibleItemEffectiveness.Value;
		CurrentConsumibleItem = null;
	}
}

public class CharacterDefinition
{
	public string Id;
}

public class SurvivorDefinition : CharacterDefinition
{
	public SurvivorStatValues Bravery, Endurance, Exploration, Flashlight, Speed, Stealth, Vitality;
	public List<SurvivorPerk> Perks = new List<SurvivorPerk>();

	public SurvivorStatValues GetBaseStat(SurvivorStats stat) => default(SurvivorStatValues);
	public SurvivorStatValues GetStat(SurvivorStats stat, SurvivorClothingDefinition outfit) => default(SurvivorStatValues);
}

public class MonsterDefinition : CharacterDefinition
{
	public SurvivorStatValues Totems, Speed, Instinct, Resistance, Power, Strength, Horror;
	public List<MonsterPerk> Perks = new List<MonsterPerk>();

	public SurvivorStatValues GetBaseStat(MonsterStats stat) => default(SurvivorStatValues);
	public SurvivorStatValues GetStat(MonsterStats stat, MonsterClothingDefinition outfit) => default(SurvivorStatValues);
}

public class FlashlightDefinition
{
	public string Id;
	public SurvivorStatValues Speed, Endurance, Stealth, Exploration;
	public int ColorVariations = 1;

	public SurvivorStatValues GetStat(SurvivorStats stat) => default(SurvivorStatValues);
}

public class ClothingDefinition
{
	public string Id;
	public string CharacterId;
}

public class SurvivorClothingDefinition : ClothingDefinition
{
	public SurvivorStats? BoostedStat, NerfedStat;
}

public class MonsterClothingDefinition : ClothingDefinition
{
	public MonsterStats? BoostedStat, NerfedStat;
}

public class TotemDefinition
{
	public List<TotemPerk> Perks = new List<TotemPerk>();
}

/// <summary>
/// The game's catalogue of characters, outfits and flashlights.
/// </summary>
public static class CharacterManager
{
	public static readonly List<CharacterDefinition> Characters = new List<CharacterDefinition>();
	public static readonly List<ClothingDefinition> Clothing = new List<ClothingDefinition>();
	public static readonly List<FlashlightDefinition> Flashlights = new List<FlashlightDefinition>();

	public static SurvivorDefinition GetSurvivor(string id) => Characters.OfType<SurvivorDefinition>().FirstOrDefault(c => c.Id == id);

	/// <summary>
	/// A random character of the team that is not taken yet.
	/// </summary>
	public static CharacterDefinition GetRandomCharacter(Teams team, List<CharacterDefinition> taken, int tries)
	{
		return Pick(Characters.Where(c => (c is SurvivorDefinition) == (team == Teams.Survivors) && !taken.Contains(c)).ToList());
	}

	public static ClothingDefinition GetRandomClothing(CharacterDefinition character) => Pick(Clothing.Where(c => c.CharacterId == character.Id).ToList());

	public static FlashlightDefinition RandomFlashlight() => Pick(Flashlights);

	static T Pick<T>(List<T> items) => items.Count == 0 ? default(T) : items[GameMath.Random.Next(items.Count)];
}

public class Perk
{
	public string Id;
	public bool AllowInClassicMode = true;
}

public class SurvivorPerk : Perk
{
	public virtual SurvivorPerkInstance CreateInstance(SurvivorData owner) => new SurvivorPerkInstance(this);
}

public class MonsterPerk : Perk
{
	public MonsterPerkInstance CreateInstance(MonsterData owner) => new MonsterPerkInstance(this);
}

public class TotemPerk : Perk
{
	public TotemPerkInstance CreateInstance(MonsterData owner) => new TotemPerkInstance(this);
}

public class PerkInstance
{
	public readonly Perk Perk;

	public PerkInstance(Perk perk)
	{
		Perk = perk;
	}
}

public class SurvivorPerkInstance : PerkInstance
{
	public SurvivorPerkInstance(Perk perk) : base(perk) { }
}

public class MonsterPerkInstance : PerkInstance
{
	public MonsterPerkInstance(Perk perk) : base(perk) { }
}

public class TotemPerkInstance : PerkInstance
{
	public TotemPerkInstance(Perk perk) : base(perk) { }
}

namespace Logic.Perks
{
	public class Agility : SurvivorPerk
	{
		public float Multiplier = 1f;
	}

	public class SurvivorStatModifier : SurvivorPerk
	{
		public float Multiplier = 1f;
	}

	public class Hacker : SurvivorPerk
	{
		public float ItemEffectMultiplier = 2f;

		public class Instance : SurvivorPerkInstance
		{
			public Instance(SurvivorData owner, Hacker perk) : base(perk) { }
		}

		public override SurvivorPerkInstance CreateInstance(SurvivorData owner) => new Instance(owner, this);
	}

	public class Silent : MonsterPerk
	{
		public float DizzySpeedMultiplier = 1f;
	}
}

namespace Logic.Perks.Monster
{
	public class IncreaseStatWhenBanished : MonsterPerk
	{
		public int MaxTimes;
		public float Multiplier;
	}
}

namespace Logic.Perks.Totems
{
	public class ChangeMonsterStatNearTotem : TotemPerk
	{
		public float Distance;
		public float Multiplier;
		public MonsterData.BuffedStats Stat;
	}

	public class ChangeSurvivorStatNearTotem : TotemPerk
	{
		public float Distance;
		public float Multiplier;
		public SurvivorData.BuffedStats Stat;
	}

	public class ReduceSurvivorStatPerTotemsPlaced : TotemPerk
	{
		public int MaxSoftCap, MaxTotems;
		public float MultiplierPerTotem, MultiplierPerTotemOverMax;
		public SurvivorData.BuffedStats[] Stats;
	}

	public class IncreaseStatPerTotemsPlaced : TotemPerk
	{
		public int MaxSoftCap, MaxTotems;
		public float MultiplierPerTotem, MultiplierPerTotemOverMax;
		public MonsterData.BuffedStats Stat;
	}

	public class MarkSurvivorsOnDetection : TotemPerk
	{
		public float Duration;
	}
}

public class MonsterBotEntityMovement : EntityMovement
{
	public enum MonsterStates { Wandering, Calling, Sprinting, Stalking, Waiting, ChasingSurvivor, Banished }

	public MonsterController Controller;
	Pathfinding.Path currentPath;
	MonsterStates state;
	float stateStartTime;
	Vector3? targetPosition;
	SurvivorController targetSurvivor;
	bool doTeleport;

	public bool Teleport => doTeleport;

	protected bool StartFollowSurvivor(SurvivorController survivor)
	{
		targetSurvivor = survivor;
		return true;
	}

	protected void UpdateFollowSurvivorPath() { }

	protected void StartWander()
	{
		state = MonsterStates.Wandering;
		currentPath = null;
	}

	protected void StartPath(Pathfinding.Path path, Vector3 target)
	{
		currentPath = path;
		targetPosition = target;
	}
}

public class SurvivorBotEntityMovement : EntityMovement
{
	public enum SurvivorStates { Idle, Following, MovingTowardsGoal, MovingTowardsPoint, Fleeing }

	public SurvivorController Controller;
	bool sprint;
	SurvivorStates state;
	GameObject targetGoal;

	public bool Interact => Controller.Body.InteractableObject != null;

	protected Pathfinding.Path GetNextBotPath(ref float speedFactor, ref Vector3? targetPoint) => null;
}

public class Flashbang : MonoBehaviour
{
	float startTime;
	SurvivorController survivor;
	public GameObject ExplosionPrefab;

	protected void Start() { }
}

namespace Milkstone.Utils
{
	public class LimitedInt
	{
		public int Value;
		public int MaxValue;

		public LimitedInt(int value, int maxValue)
		{
			Value = value;
			MaxValue = maxValue;
		}

		public bool IsMaxedOut => Value >= MaxValue;

		public void MaxOut()
		{
			Value = MaxValue;
		}
	}

	public static class GameMath
	{
		public static System.Random Random = new System.Random();

		public static string IntToString(int value) => value.ToString();
	}

	public static class SceneUtils
	{
		/// <summary>
		/// The first component of the type on the object or below it whose object's name ends with
		/// the suffix.
		/// </summary>
		public static T GetComponentInChildrenWithSuffix<T>(GameObject root, string suffix, bool includeInactive) where T : Component
		{
			return root.GetComponentsInChildren<T>().FirstOrDefault(c => c.gameObject.name.EndsWith(suffix));
		}
	}
}

namespace Milkstone.Logic.Buffs
{
	public enum BuffTypes { Additive, Multiplier, Relive }

	public class BuffFloat
	{
		public readonly BuffTypes Type;
		public readonly float Value;

		public BuffFloat(BuffTypes type, float value)
		{
			Type = type;
			Value = value;
		}
	}

	public class BuffedFloat
	{
		public readonly float BaseValue;
		public readonly List<BuffFloat> Buffs = new List<BuffFloat>();

		public BuffedFloat(float baseValue)
		{
			BaseValue = baseValue;
		}

		/// <summary>
		/// The base value times every multiplier buff.
		/// </summary>
		public float Value => Buffs.Where(b => b.Type == BuffTypes.Multiplier).Aggregate(BaseValue, (value, buff) => value * buff.Value);

		public bool HasBuff(BuffFloat buff) => Buffs.Contains(buff);

		public void AddBuff(BuffFloat buff)
		{
			Buffs.Add(buff);
		}
	}
}

namespace Milkstone.FX
{
	public class HighlighterHelper : MonoBehaviour
	{
		public bool IsOn;
		public Color Color;

		public void ConstantOn(Color color, float fadeTime)
		{
			IsOn = true;
			Color = color;
		}
	}
}

namespace ObjectDetectionSystem
{
	/// <summary>
	/// Marker: the mod uses no type of this namespace.
	/// </summary>
	public class ObjectDetector { }
}

namespace Milkstone.AI
{
	/// <summary>
	/// Marker: the mod uses no type of this namespace.
	/// </summary>
	public class BotBrain { }
}
