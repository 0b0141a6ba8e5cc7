// Stands in for the game: its menus, lobby, network behaviours, progress, scoring, rules and
// texts. A plain stand-in, not a rebuild: plain fields hold the state; a body is the plain
// effect or empty.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Milkstone.GameServices.Networking;
using Milkstone.Utils;
using UnityEngine;

/// <summary>
/// The game's texts: one entry a key, one slot a known language.
/// </summary>
public static class Localization
{
	public static string[] knownLanguages = { "English" };

	public static Dictionary<string, string[]> dictionary = new Dictionary<string, string[]>
	{
		["Perk_Adaptation_Description"] = new[] { "Speed, Horror and Light Resistance increase each time you get banished" },
		["Perk_Agility_Description"] = new[] { "You walk backwards faster" },
		["Perk_Assimilation_Description"] = new[] { "Each Idol summoned increases your Light Resistance" },
		["Perk_Corruption_Description"] = new[] { "Each Idol summoned decreases Investigators' Exploration" },
		["Perk_Deaf_Description"] = new[] { "Your hearing radius decreases" },
		["Perk_Disturbing_Description"] = new[] { "Each Idol summoned decreases Investigators' Sanity Recovery Rate" },
		["Perk_Maim_Description"] = new[] { "Each Idol summoned decreases Investigators' Speed" },
		["Perk_Minion_Description"] = new[] { "Investigators near an Idol move slower" },
		["Perk_Prostration_Description"] = new[] { "Each Idol summoned decreases Investigators' Speed" },
		["Perk_Telepathy_Description"] = new[] { "Investigators detected by an Idol will be marked" },
		["Perk_Unnerving_Description"] = new[] { "Investigators near an Idol lose Vitality" },
		["NewsPCTitle"] = new[] { "NEWS" },
		["NewsPCContent"] = new[] { "The latest news of the game." },
		["NewsPCFooter"] = new[] { "Thanks for playing!" },
	};
}

/// <summary>
/// Keeps the panels pushed and switched, the last on top, and the message box shown.
/// </summary>
public class PanelManager
{
	public enum EndFadeOptions { None, Deactivate }

	public static PanelManager Instance = new PanelManager();
	public readonly List<object> Panels = new List<object>();
	public string MessageBox;

	public void Push(string path, bool fade)
	{
		Panels.Add(path);
	}

	public void Push(Panel panel, bool fade, bool hidePrevious)
	{
		Panels.Add(panel);
	}

	public void Switch(string path, bool fade, bool clearHistory)
	{
		Replace(path);
	}

	public void Switch(Panel panel, bool fade)
	{
		Replace(panel);
	}

	void Replace(object panel)
	{
		if (Panels.Count > 0) Panels.RemoveAt(Panels.Count - 1);
		Panels.Add(panel);
	}

	public void ShowMessageBox(string title, string text, bool showOk)
	{
		MessageBox = title + ": " + text;
	}

	public void EndFade(EndFadeOptions options) { }
}

public class Panel : MonoBehaviour { }

public class MainMenu : Panel
{
	public bool Exited;

	public void PlayButtonClick()
	{
		PanelManager.Instance.Push("UI/Menu/PlayMenu", true);
	}

	public void Back() { }

	public void ExitButtonClick()
	{
		Exited = true;
	}
}

public class PlayMenu : Panel
{
	public void RankedButtonClick()
	{
		PanelManager.Instance.Push("UI/Menu/RankedMenu", true);
	}

	public void CustomGameButtonClick() { }
	public void FindGamesButtonClick() { }
	public void QuickPlayButtonClick() { }
	public void StartSoloGameButtonClick() { }
}

public class GalleryHandler { }

public class GalleryListMenu : Panel
{
	public GalleryHandler Handler;

	public static GalleryListMenu CreateGalleryList(GalleryHandler handler) => new GalleryListMenu { Handler = handler };
}

public class GalleryCharacterHandler : GalleryHandler
{
	public CharacterDefinition DefaultCharacter;

	protected void SaveDefaultCharacter(CharacterDefinition character)
	{
		DefaultCharacter = character;
	}
}

public class LobbyGalleryHandler : GalleryCharacterHandler
{
	public readonly Teams Team;
	bool lockInteractions;

	public LobbyGalleryHandler(Teams team)
	{
		Team = team;
	}

	protected void OnCharacterSelected(CharacterDefinition character) { }
}

public class GalleryCharacterSkinHandler : GalleryHandler
{
	public static List<Perk> GetCharacterPerks(CharacterDefinition character)
	{
		return character is SurvivorDefinition survivor ? survivor.Perks.Cast<Perk>().ToList() : ((MonsterDefinition)character).Perks.Cast<Perk>().ToList();
	}
}

public class LobbySkinGalleryHandler : GalleryCharacterSkinHandler
{
	public readonly CharacterDefinition Character;

	public LobbySkinGalleryHandler(CharacterDefinition character)
	{
		Character = character;
	}
}

public class LobbySelectTeam : Panel
{
	bool lockInteractions;

	public void SelectMonster()
	{
		SelectTeam(Teams.Monster);
	}

	protected void SelectTeam(Teams team)
	{
		lockInteractions = true;
		OnTeamSelected(team);
	}

	protected void Update() { }

	protected void OnTeamSelected(Teams team) { }
}

public class MatchLobby : Panel
{
	public string StartGameButtonTag = "StartGame";
	public string SetAsReadyButtonTag = "SetAsReady";
	public bool CountdownStarted;
	public bool IsReady;

	public void StartCountdown()
	{
		CountdownStarted = true;
	}

	protected void UpdateHostButtons() { }

	protected void SetAsReady()
	{
		IsReady = true;
	}
}

public class LobbyCountdown : MonoBehaviour
{
	public static LobbyCountdown instance;
	public MatchLobby matchLobby;
}

public class MilkUIButtonController { }

public class LobbyPlayerTag : MonoBehaviour
{
	public UILabel PingLabel = new UILabel();
	public UILabel IconLabel = new UILabel();
	public UILabel Gamertag = new UILabel();
	public UILabel Level = new UILabel();
	public bool InStage;
	StringBuilder iconBuilder = new StringBuilder();
	float lastAlpha;
	MilkUIButtonController mbc = new MilkUIButtonController();
	UIWidget widget = new UIWidget();
	MilkNetworkPlayerBehaviour pb;

	void Awake() { }

	void Update() { }

	void updateOnline()
	{
		widget.alpha = 1f;
	}
}

public class PlayerTag : MonoBehaviour
{
	public UIWidget LevelProgress = new UIWidget();

	protected void updateLocalLevel()
	{
		LevelProgress.gameObject.SetActive(true);
	}
}

public class MilkNetworkManager : MonoBehaviour
{
	public static MilkNetworkManager singleton;
	public MilkNetworkPlayerBehaviour[] Slots = new MilkNetworkPlayerBehaviour[5];
	public Component ServerBehaviour;
	bool readyToBegin;

	public bool CheckReadyToBegin() => readyToBegin;

	public void StartGame(StartGameMessage message) { }
}

public class StartGameMessage
{
	List<PlayerSpawnData> spawnList;

	public StartGameMessage(List<PlayerSpawnData> spawns)
	{
		spawnList = spawns;
	}
}

public class PlayerSpawnData
{
	byte playerId;
	int rank;
	ClothingDefinition clothing;
	FlashlightDefinition flashlight;
	int colorVariation;
	Teams team;
	LightstickColors lightstickColor;
	byte spawnPoint;

	public PlayerSpawnData(byte playerId, int rank, ClothingDefinition clothing, FlashlightDefinition flashlight, int colorVariation, Teams team, LightstickColors lightstickColor, int spawnPoint)
	{
		this.playerId = playerId;
		this.rank = rank;
		this.clothing = clothing;
		this.flashlight = flashlight;
		this.colorVariation = colorVariation;
		this.team = team;
		this.lightstickColor = lightstickColor;
		this.spawnPoint = (byte)spawnPoint;
	}
}

public class WhiteNoiseNetworkServerBehaviour : MonoBehaviour
{
	public GameModes GameMode { get; set; }
	public int Level;

	public void SetLevel(int level)
	{
		Level = level;
	}
}

public class WhiteNoiseNetworkPlayerBehaviour : MonoBehaviour
{
	Teams? selectedTeam;
	public int MonsterRank = 1000;
	public int SurvivorRank = 1000;

	public Teams? SelectedTeam
	{
		get => selectedTeam;
		set => selectedTeam = value;
	}

	public int GetRank(Teams team) => team == Teams.Monster ? MonsterRank : SurvivorRank;
}

public class EndGameProgress : MonoBehaviour
{
	public UILabel EventsLabel = new UILabel();
	public string LevelBar;
	bool finishedEvents;

	void Start() { }

	public void Continue() { }

	string getEventString(string key, int score) => key + " +" + GameMath.IntToString(score);

	IEnumerator updateEvents(List<string> messages)
	{
		EventsLabel.text = string.Join("\n", messages);
		finishedEvents = true;
		yield break;
	}

	/// <summary>
	/// Plays the level bar from one level and progress to another.
	/// </summary>
	IEnumerator updateLevel(int fromLevel, int fromProgress, int toLevel, int toProgress)
	{
		LevelBar = $"{fromLevel}:{fromProgress} -> {toLevel}:{toProgress}";
		yield break;
	}
}

public class RankedResult : Panel
{
	void Continue() { }
}

public class GameData
{
	public bool Disposed;

	public void Dispose()
	{
		Disposed = true;
	}
}

public static class GameManager
{
	public static GameData CurrentGame;
	public static object PersistentData;

	public static bool TryGetCurrentGame<T>(out T game) where T : GameData
	{
		game = CurrentGame as T;
		return game != null;
	}

	public static bool TryGetPersistentData<T>(out T data) where T : class
	{
		data = PersistentData as T;
		return data != null;
	}

	public static void Clear()
	{
		CurrentGame = null;
		PersistentData = null;
	}
}

public class PlayerProgressManager
{
	public static PlayerProgressManager Instance = new PlayerProgressManager();
	int level = 1;
	int levelProgress;
	int previousLevel = 1;
	int previousLevelProgress;
	Logic.EncryptedInt monsterRank = new Logic.EncryptedInt { Value = 1000 };
	Logic.EncryptedInt survivorRank = new Logic.EncryptedInt { Value = 1000 };
	int lastMonsterRankVariation;
	int lastSurvivorRankVariation;
	int matchRankVariation;
	Logic.EncryptedInt monsterMatches = new Logic.EncryptedInt();
	Logic.EncryptedInt survivorMatches = new Logic.EncryptedInt();

	public int PlayerLevel => level;
	public int LevelProgress => levelProgress;
	public int PreviousPlayerLevel => previousLevel;
	public int PreviousLevelProgress => previousLevelProgress;

	public int GetRank(Teams team) => team == Teams.Monster ? monsterRank.Value : survivorRank.Value;

	public bool IncExperience(int amount)
	{
		levelProgress += amount;
		return false;
	}

	public void StartRankedMatch(Teams team) { }

	/// <summary>
	/// Rates the match for the team against the opponents' rank and hands it on to UpdateRank.
	/// </summary>
	public void EndRankedMatch(Teams team, int opponentRank, float winner, bool showEmblemsResult, bool matchReachedFinaleOrFinished, bool killedPlayerThisTime)
	{
		matchRankVariation = UpdateRank(GetRank(team), team, 2, winner);
	}

	protected int UpdateRank(int rank, Teams team, int numberOfPlayers, float combatScore) => 0;

	void AddMatchPlayed(Logic.EncryptedInt matches)
	{
		matches.Value++;
	}
}

public class Scoring
{
	public class EntityScore
	{
		public int Rank;
	}

	public class SurvivorScore : EntityScore
	{
		int monsterFlashes;
		public int PartnersSaved, PickedUpTapes, SpecialGoals, BrokenSigils, LightsticksThrown, CompassActivations, Shouts;
		public bool Survived;
		public int PickedTapesScore, SpecialGoalsScore, BrokenSigilsScore, PickedBatteriesScore, UsedConsumiblesScore, MonsterFlashesScore, PartnersSavedScore, DisabledTotemScore;

		public int GetTeamPickedTapesScore(Scoring score) => score.Survivors.Where(s => s != this).Sum(s => s.PickedTapesScore);
		public int GetTeamSpecialGoalsScore(Scoring score) => score.Survivors.Where(s => s != this).Sum(s => s.SpecialGoalsScore);
		public int GetTeamBrokenSigilsScore(Scoring score) => score.Survivors.Where(s => s != this).Sum(s => s.BrokenSigilsScore);
	}

	public class MonsterScore : EntityScore
	{
		public int SurvivorsCaught, SurvivorsCrazed, SurvivorsKilled, TrapsSetOff;
		public int TotemsScore, SurvivorsKilledScore, SurvivorsKilledFirstAttemptScore, SurvivorsCaughtScore, SurvivorsCrazedScore, TrapsSetOffScore;
	}

	public List<SurvivorScore> Survivors = new List<SurvivorScore>();
	public MonsterScore Monster;
	public EntityScore LocalScore;
	public Teams? WinnerTeam;
	public GameModes GameMode;
	public bool EveryoneSurvived;

	public EntityScore GetLocalFullScore() => LocalScore;
}

/// <summary>
/// The game's match rules.
/// </summary>
public static class GameGlobals
{
	public static int ExperiencePerLevel = 100;

	public static float SurvivorWoundedSpeed(LimitedInt wounded, float bonus) => 1f;
	public static int ConsumibleSpawnCountByType(ConsumibleItems type) => 1;
	public static int FinalePickCount() => 4;
	public static int FinaleSpawnCount(int itemsRequired) => itemsRequired;
	public static int Goals_BookSpawnCount(int survivorCount) => 3;
	public static int Goals_RitualItemsRequired(int survivorCount) => 5;
	public static int Goals_RitualItemsSpawnCount(int survivorCount) => 8;

	public static int GoalSpawnCount(int survivorCount, GameModes gameMode, ref int requiredGoals, ref int specialGoals)
	{
		requiredGoals = survivorCount;
		specialGoals = 1;
		return survivorCount * 2;
	}

	public static float MonsterBaseEndurance() => 3f;
	public static float MonsterEnduranceGainOnFlashAmount() => 0.25f;
	public static float MonsterSkillCooldownFactor(int numberOfSurvivors) => numberOfSurvivors / 4f;
	public static int GetExperienceToNextLevel(int level) => ExperiencePerLevel;
}

public class JukeboxScript : MonoBehaviour
{
	public static JukeboxScript Instance;
	public bool IsPlaying = true;

	public void Stop()
	{
		IsPlaying = false;
	}
}

public class GameAmbienceClassic : MonoBehaviour
{
	public int Updates;

	void Start() { }

	void updateAmbience()
	{
		Updates++;
	}
}

public class GameCompass : MonoBehaviour
{
	public float MinDistanceAngle;
	public int Slices = 4;
	public float Spread = 0.25f;
	public float PingLifetime = 5f;

	void Start() { }
}

public class PlayerCameraEffects : MonoBehaviour
{
	public void Update() { }
}

public class MilkFirstPersonCamera : MonoBehaviour
{
	public class Limits
	{
		public float UpperLimit, LowerLimit;
	}

	public class Offsets
	{
		public float LookOffset;
	}

	public Limits PitchLimits = new Limits();
	public Offsets HeadOffset = new Offsets();
	public Camera Camera = new Camera();
	Vector3 camOrigin;
	float currentPitch;

	public void Update() { }
}

namespace Milkstone.GameServices.Networking
{
	public class MilkNetworkPlayerBehaviour : MonoBehaviour
	{
		public enum NetworkMuteStates { NotMuted, Muted }

		public bool readyToBegin;
		public bool IsHost;
		public NetworkMuteStates Muted;
		public bool IsTalking;
		public float ServerRTT;
	}
}

namespace Milkstone.GameUtils.Mode
{
	public static class GameModesExtensions
	{
		public static bool IsClassic(this GameModes mode) => mode == GameModes.Classic;
	}
}

namespace Milkstone.Logic.Shop
{
	/// <summary>
	/// Marker: the mod uses no type of this namespace.
	/// </summary>
	public class ShopItem { }
}

namespace Milkstone.Logic.Stats
{
	/// <summary>
	/// Marker: the mod uses no type of this namespace.
	/// </summary>
	public class StatsManager { }
}

namespace Logic
{
	public class EncryptedInt
	{
		public int Value { get; set; }
	}
}

namespace Logic.Mode
{
	public class WhiteNoiseGameData : GameData
	{
		Scoring lastRoundScore;

		public Scoring LastRoundScore
		{
			get => lastRoundScore;
			set => lastRoundScore = value;
		}

		void UpdateRank(Teams team, bool shouldShowEmblemsResult, bool matchReachedFinaleOrFinished, bool killedPlayerThisTime) { }
	}

	public class WhiteNoisePersistentGameData
	{
		public bool IsOnline { get; set; }
		public GameModes GameMode { get; set; }
	}
}
