/*
 * Applies the competitive mode's changes to the game through MelonLoader. On initialization it
 * finds the English language slot, rewrites perk descriptions and main-menu news text, and
 * attaches a long series of Harmony prefixes and postfixes from the Patches classes to game
 * methods, constructors and property getters. It then applies stat rebalances to named characters.
 * All patching happens in one pass during OnInitializeMelon. Once a match is playing, OnLateUpdate
 * keeps a bot-controlled monster supplied with one shared buff, and the static Instance field
 * exposes the first initialized mod object.
 */
using HarmonyLib;
using MelonLoader;
using Milkstone.Logic.Buffs;
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

[assembly: MelonInfo(typeof(Competitive.Melon), "Competitive", "1.0.0", "Competitive")]

namespace Competitive
{
    /// <summary>
    /// MelonMod subclass that MelonLoader finds through the assembly-level MelonInfo attribute.
    /// Setup happens in OnInitializeMelon and per-frame work in OnLateUpdate, while
    /// OnLateInitializeMelon is left empty.
    /// </summary>
    public class Melon : MelonMod
    {
        /// <summary>
        /// Set in OnInitializeMelon through ??=, so it points to the first Melon that initialized
        /// and stays null until then.
        /// </summary>
        public static Melon Instance;
        /// <summary>
        /// One buff object is created per mod instance and reused. OnLateUpdate checks HasBuff
        /// against this same object before calling AddBuff, so the buff is not re-added every frame
        /// while that check holds.
        /// </summary>
        BuffFloat Perception = new BuffFloat(BuffTypes.Relive, 100000f);

        /// <summary>
        /// Runs each frame after Update. The three early returns make it do nothing when there is
        /// no stage, when the stage is not in the Playing state, or before a monster exists. This
        /// keeps the member chain up to Monster from hitting null.
        /// </summary>
        public override void OnLateUpdate()
        {
            if (StageScript.Instance == null) return;
            if (!(StageScript.Instance.State == StageScript.StageState.Playing)) return;
            if (StageScript.Instance.Monster == null) return;

            // Only bot monsters get the buff, and a player-controlled monster is left alone.
            // Because the check repeats on every late update, a buff removed later is added again
            // on the next frame where HasBuff reports false.
            if (StageScript.Instance.Monster.IsBot && !StageScript.Instance.Monster.Data.Instinct.HasBuff(Perception)) StageScript.Instance.Monster.Data.Instinct.AddBuff(Perception);
        }

        /// <summary>
        /// Index of "English" in Localization.knownLanguages, found in OnInitializeMelon, and it
        /// stays -1 if that name is not in the array. Example: with knownLanguages starting
        /// {"English", ...} it becomes 0.
        /// </summary>
        internal int Language = -1;

        public override void OnLateInitializeMelon()
        {
        }

        readonly Dictionary<string, string> Original = new Dictionary<string, string>();

        /// <summary>
        /// Holds MelonMod's own HarmonyInstance, assigned at the start of OnInitializeMelon. Every
        /// Patch call goes through this one object.
        /// </summary>
        HarmonyLib.Harmony Patcher = null;

        /// <summary>
        /// Order matters: the language index must exist before Localizer.Initialize and the text
        /// writes, and the Harmony instance must be assigned before any Patch call. In
        /// Harmony.Patch the second positional argument is the prefix, and calls that pass postfix:
        /// by name attach a postfix instead.
        /// </summary>
        public override void OnInitializeMelon()
        {
            // Hidden finds non-public instance methods such as private Start or Update. Calls with
            // no flags use GetMethod's default public lookup.
            const BindingFlags Hidden = BindingFlags.Instance | BindingFlags.NonPublic;
            const BindingFlags PublicStatic = BindingFlags.Static | BindingFlags.Public;
            const BindingFlags PublicInstance = BindingFlags.Instance | BindingFlags.Public;

            Instance ??= this;
            Patcher = HarmonyInstance;

            // Linear search that stops at the first exact, case-sensitive match.
            for (var i = 0; i < Localization.knownLanguages.Length; i++)
                if (Localization.knownLanguages[i] == "English")
                {
                    Language = i;
                    break;
                }

            // Receives the index found above, or -1 when English was not listed.
            Localizer.Initialize(Language);

            // Each Replace overwrites the text for one localization key. In these strings a
            // bracketed hex colour opens a coloured span and [-] closes it, so only the numbers
            // are highlighted. For example, "[FFDD22]20[-]%" shows 20 in that colour followed by a
            // plain %.
            Localizer.Replace("Perk_Adaptation_Description", "Speed, Horror and Light Resistance increase by [FFDD22]5[-]% each time you get banished");
            Localizer.Replace("Perk_Agility_Description", "You walk backwards [FFDD22]20[-]% faster");
            Localizer.Replace("Perk_Assimilation_Description", "Each Idol summoned increases your Light Resistance by [FFDD22]4[-]%");
            Localizer.Replace("Perk_Corruption_Description", "Each Idol summoned decreases Investigators' Exploration by [FFDD22]4[-]%");
            Localizer.Replace("Perk_Deaf_Description", "Your hearing radius decreases by [FFDD22]30[-]%");
            Localizer.Replace("Perk_Disturbing_Description", "Each Idol summoned decreases Investigators' Sanity Recovery Rate by [FFDD22]7.5[-]%");
            Localizer.Replace("Perk_Maim_Description", "Each Idol summoned decreases Investigators' Endurance, Hearing, Speed and Vitality by [FFDD22]0.5[-]%");
            Localizer.Replace("Perk_Minion_Description", "Investigators within [FFDD22]24[-]m of an Idol will have their Battery Life reduced by [FFDD22]50[-]%");
            Localizer.Replace("Perk_Prostration_Description", "Each Idol summoned increases your Speed by [FFDD22]0.666[-]%");
            Localizer.Replace("Perk_Telepathy_Description", "Investigators detected by an Idol will be marked for [FFDD22]12[-]s");
            Localizer.Replace("Perk_Unnerving_Description", "Investigators within [FFDD22]24[-]m of an Idol will have their Vitality reduced by [FFDD22]30[-]%");

            // These three writes go straight into Localization.dictionary instead of through
            // Localizer.Replace. They use the index held by Localizer.Language for each news key.
            Localization.dictionary["NewsPCTitle"][Localizer.Language] = "RUTHLESS COMPETITION";
            Localization.dictionary["NewsPCContent"][Localizer.Language] = "[FFDD22]Competitive[-] is the place to test your skills and see if you are truly one of the best!\n\nThis new gamemode includes many balancing changes that seek to improve the experience for both Investigators and Creatures alike, maintaining a fun and fair playing field for everyone.";
            // The footer nests url, colour and underline tags, each closed in reverse order of
            // opening.
            Localization.dictionary["NewsPCFooter"][Localizer.Language] = "Remember to check out the [url=https://chat.example/invite][00ffff][u]Discord[/u][-][/url] where you can arrange matches with other players looking for some fun competition!";

            // Each Patch call looks up the game method by name and pairs it with a public method
            // in a Patches class. If a name matches more than one overload, GetMethod throws an
            // ambiguous-match exception. That stops OnInitializeMelon at that point, so the
            // remaining patches and rebalances are not applied.
            Patcher.Patch(typeof(GameGlobals).GetMethod("MonsterBaseEndurance"), new HarmonyMethod(typeof(Patches.GameGlobalsPatch).GetMethod("MonsterBaseEndurance")));
            Patcher.Patch(typeof(GameGlobals).GetMethod("MonsterEnduranceGainOnFlashAmount"), new HarmonyMethod(typeof(Patches.GameGlobalsPatch).GetMethod("MonsterEnduranceGainOnFlashAmount")));
            Patcher.Patch(typeof(GameGlobals).GetMethod("MonsterSkillCooldownFactor"), new HarmonyMethod(typeof(Patches.GameGlobalsPatch).GetMethod("MonsterSkillCooldownFactor")));
            Patcher.Patch(typeof(MilkNetworkManager).GetMethod("CheckReadyToBegin"), new HarmonyMethod(typeof(Patches.MilkNetworkManagerPatch).GetMethod("CheckReadyToBegin")));
            // CreatePerks is non-public on MonsterData, hence the Hidden flags. The patch method
            // itself is found by the default public lookup.
            Patcher.Patch(typeof(MonsterData).GetMethod("CreatePerks", Hidden), new HarmonyMethod(typeof(Patches.MonsterDataPatch).GetMethod("CreatePerks")));
            // Constructors are chosen by their exact parameter types. This one gets both a prefix
            // (MonsterDataPrefix) and a postfix (MonsterData), which run before and after the
            // constructor body.
            Patcher.Patch(typeof(MonsterData).GetConstructor(new Type[] { typeof(MonsterController), typeof(MonsterClothingDefinition), typeof(TotemDefinition) }),
                new HarmonyMethod(typeof(Patches.MonsterDataPatch).GetMethod("MonsterDataPrefix")),
                new HarmonyMethod(typeof(Patches.MonsterDataPatch).GetMethod("MonsterData")));
            Patcher.Patch(typeof(MonsterData).GetMethod("SetAutoBalanceBoost"), new HarmonyMethod(typeof(Patches.MonsterDataPatch).GetMethod("SetAutoBalanceBoost")));
            Patcher.Patch(typeof(SurvivorData).GetMethod("SetAutoBalanceBoost"), new HarmonyMethod(typeof(Patches.SurvivorDataPatch).GetMethod("SetAutoBalanceBoost")));
            Patcher.Patch(typeof(MainMenu).GetMethod("PlayButtonClick"), new HarmonyMethod(typeof(Patches.MainMenuPatch).GetMethod("PlayButtonClick")));
            Patcher.Patch(typeof(EndGameProgress).GetMethod("Start", Hidden), new HarmonyMethod(typeof(Patches.EndGameProgressPatch).GetMethod("Start")));
            // Postfix only, so the game's updateLocalLevel runs in full and the patch method runs
            // afterwards.
            Patcher.Patch(typeof(PlayerTag).GetMethod("updateLocalLevel", Hidden), postfix: new HarmonyMethod(typeof(Patches.PlayerTagPatch).GetMethod("updateLocalLevel")));
            Patcher.Patch(typeof(PlayerProgressManager).GetMethod("IncExperience"), new HarmonyMethod(typeof(Patches.PlayerProgressManagerPatch).GetMethod("IncExperience")));
            Patcher.Patch(typeof(PlayerProgressManager).GetMethod("StartRankedMatch"), new HarmonyMethod(typeof(Patches.PlayerProgressManagerPatch).GetMethod("StartRankedMatch")));
            Patcher.Patch(typeof(PlayerProgressManager).GetMethod("UpdateRank", Hidden), new HarmonyMethod(typeof(Patches.PlayerProgressManagerPatch).GetMethod("UpdateRank")));

            // Types not referenced at compile time are resolved by full name through
            // AccessTools.TypeByName. If a name fails to resolve, the result is null and the
            // following GetMethod call throws, ending initialization there.
            var whiteNoiseGameData = AccessTools.TypeByName("Logic.Mode.WhiteNoiseGameData");
            Patcher.Patch(whiteNoiseGameData.GetMethod("UpdateRank", Hidden), new HarmonyMethod(typeof(Patches.WhiteNoiseGameDataPatch).GetMethod("UpdateRank")));
            Patcher.Patch(typeof(SurvivorData).GetMethod("CreatePerks", Hidden), new HarmonyMethod(typeof(Patches.SurvivorDataPatch).GetMethod("CreatePerks")));
            // The '+' is reflection's separator for a nested type, so this resolves the Instance
            // type nested inside Logic.Perks.Hacker.
            var hackerInstance = AccessTools.TypeByName("Logic.Perks.Hacker+Instance");
            // The constructor is picked by its two parameter types, the second being the outer
            // Hacker type resolved by name.
            Patcher.Patch(hackerInstance.GetConstructor(new Type[] { typeof(SurvivorData), AccessTools.TypeByName("Logic.Perks.Hacker") }), new HarmonyMethod(typeof(Patches.Hacker).GetMethod("Instance")));

            var lobbyPlayerTag = AccessTools.TypeByName("LobbyPlayerTag");
            Patcher.Patch(lobbyPlayerTag.GetMethod("updateOnline", Hidden), postfix: new HarmonyMethod(typeof(Patches.LobbyPlayerTagPatch).GetMethod("updateOnline")));
            // Passing an empty Type[] selects the parameterless overload of Update and Awake.
            // Because the lookup is pinned to that signature, overloads with parameters cannot
            // make it ambiguous.
            Patcher.Patch(lobbyPlayerTag.GetMethod("Update", Hidden, null, new Type[0], null), new HarmonyMethod(typeof(Patches.LobbyPlayerTagPatch).GetMethod("Update")));
            Patcher.Patch(lobbyPlayerTag.GetMethod("Awake", Hidden, null, new Type[0], null), postfix: new HarmonyMethod(typeof(Patches.LobbyPlayerTagPatch).GetMethod("Awake")));

            Patcher.Patch(typeof(GalleryCharacterSkinHandler).GetMethod("GetCharacterPerks"), new HarmonyMethod(typeof(Patches.GalleryCharacterSkinHandlerPatch).GetMethod("GetCharacterPerks")));
            // StageScript.Update and StartGame get postfixes, so their patch code runs after the
            // game's own stage logic each time.
            Patcher.Patch(typeof(StageScript).GetMethod("Update", Hidden), postfix: new HarmonyMethod(typeof(Patches.StageScriptPatch).GetMethod("Update")));
            Patcher.Patch(typeof(StageScript).GetMethod("StartGame"), postfix: new HarmonyMethod(typeof(Patches.StageScriptPatch).GetMethod("StartGame")));
            Patcher.Patch(typeof(GameGlobals).GetMethod("GoalSpawnCount"), new HarmonyMethod(typeof(Patches.GameGlobalsPatch).GetMethod("GoalSpawnCount")));
            Patcher.Patch(typeof(PlayerCameraEffects).GetMethod("Update"), postfix: new HarmonyMethod(typeof(Patches.PlayerCameraEffectsPatch).GetMethod("Update")));
            Patcher.Patch(typeof(MilkFirstPersonCamera).GetMethod("Update"), postfix: new HarmonyMethod(typeof(Patches.MilkFirstPersonCameraPatch).GetMethod("Update")));
            Patcher.Patch(typeof(GameGlobals).GetMethod("ConsumibleSpawnCountByType"), new HarmonyMethod(typeof(Patches.GameGlobalsPatch).GetMethod("ConsumibleSpawnCountByType")));
            Patcher.Patch(typeof(GameGlobals).GetMethod("FinalePickCount"), new HarmonyMethod(typeof(Patches.GameGlobalsPatch).GetMethod("FinalePickCount")));
            Patcher.Patch(typeof(GameGlobals).GetMethod("FinaleSpawnCount"), new HarmonyMethod(typeof(Patches.GameGlobalsPatch).GetMethod("FinaleSpawnCount")));
            Patcher.Patch(typeof(GameGlobals).GetMethod("Goals_BookSpawnCount"), new HarmonyMethod(typeof(Patches.GameGlobalsPatch).GetMethod("Goals_BookSpawnCount")));
            Patcher.Patch(typeof(GameGlobals).GetMethod("Goals_RitualItemsRequired"), new HarmonyMethod(typeof(Patches.GameGlobalsPatch).GetMethod("Goals_RitualItemsRequired")));
            Patcher.Patch(typeof(GameGlobals).GetMethod("Goals_RitualItemsSpawnCount"), new HarmonyMethod(typeof(Patches.GameGlobalsPatch).GetMethod("Goals_RitualItemsSpawnCount")));

            // Patch methods here are looked up explicitly as public static. The ranked button has
            // its own handler, while the next four play-menu buttons all share the
            // GenericButtonClick prefix.
            Patcher.Patch(typeof(PlayMenu).GetMethod("RankedButtonClick"), new HarmonyMethod(typeof(Patches.PlayMenuPatch).GetMethod("RankedButtonClick", PublicStatic)));
            Patcher.Patch(typeof(PlayMenu).GetMethod("CustomGameButtonClick"), new HarmonyMethod(typeof(Patches.PlayMenuPatch).GetMethod("GenericButtonClick", PublicStatic)));
            Patcher.Patch(typeof(PlayMenu).GetMethod("FindGamesButtonClick"), new HarmonyMethod(typeof(Patches.PlayMenuPatch).GetMethod("GenericButtonClick", PublicStatic)));
            Patcher.Patch(typeof(PlayMenu).GetMethod("QuickPlayButtonClick"), new HarmonyMethod(typeof(Patches.PlayMenuPatch).GetMethod("GenericButtonClick", PublicStatic)));
            Patcher.Patch(typeof(PlayMenu).GetMethod("StartSoloGameButtonClick"), new HarmonyMethod(typeof(Patches.PlayMenuPatch).GetMethod("GenericButtonClick", PublicStatic)));

            // The same method is patched twice, once with a prefix and once with a postfix.
            // Harmony keeps both, so the prefix runs before UsedConsumibleItem and the postfix
            // after it.
            Patcher.Patch(typeof(SurvivorData).GetMethod("UsedConsumibleItem"), new HarmonyMethod(typeof(Patches.SurvivorDataPatch).GetMethod("UsedConsumibleItemPrefix")));
            Patcher.Patch(typeof(SurvivorData).GetMethod("UsedConsumibleItem"), postfix: new HarmonyMethod(typeof(Patches.SurvivorDataPatch).GetMethod("UsedConsumibleItemPostfix")));
            // Properties are patched through their getter, and GetGetMethod returns only a public
            // getter. The patch methods are named after the getter's get_ method name.
            Patcher.Patch(typeof(SurvivorData).GetProperty("CompassUseInterval").GetGetMethod(), new HarmonyMethod(typeof(Patches.SurvivorDataPatch).GetMethod("get_CompassUseInterval")));
            Patcher.Patch(typeof(SurvivorData).GetProperty("GhostLightInterval").GetGetMethod(), new HarmonyMethod(typeof(Patches.SurvivorDataPatch).GetMethod("get_GhostLightInterval")));
            Patcher.Patch(typeof(SurvivorData).GetProperty("LightstickInterval").GetGetMethod(), new HarmonyMethod(typeof(Patches.SurvivorDataPatch).GetMethod("get_LightstickInterval")));
            Patcher.Patch(typeof(SurvivorData).GetProperty("ShoutInterval").GetGetMethod(), new HarmonyMethod(typeof(Patches.SurvivorDataPatch).GetMethod("get_ShoutInterval")));

            Patcher.Patch(typeof(MonsterData).GetMethod("Teleported"), postfix: new HarmonyMethod(typeof(Patches.MonsterDataPatch).GetMethod("Teleported")));
            Patcher.Patch(typeof(MonsterData).GetMethod("StartPlaceTotem"), new HarmonyMethod(typeof(Patches.MonsterDataPatch).GetMethod("StartPlaceTotem")));
            Patcher.Patch(typeof(MonsterBotEntityMovement).GetMethod("StartFollowSurvivor", Hidden), new HarmonyMethod(typeof(Patches.MonsterBotEntityMovementPatch).GetMethod("StartFollowSurvivor")));
            Patcher.Patch(typeof(Flashbang).GetMethod("Start", Hidden), new HarmonyMethod(typeof(Patches.Flashbang).GetMethod("Start")));
            Patcher.Patch(typeof(MonsterBotEntityMovement).GetMethod("UpdateFollowSurvivorPath", Hidden), new HarmonyMethod(typeof(Patches.MonsterBotEntityMovementPatch).GetMethod("UpdateFollowSurvivorPath")));
            Patcher.Patch(typeof(MonsterDefinition).GetMethod("GetStat"), new HarmonyMethod(typeof(Patches.MonsterDefinitionPatch).GetMethod("GetStat")));
            Patcher.Patch(typeof(MonsterDefinition).GetMethod("GetBaseStat"), new HarmonyMethod(typeof(Patches.MonsterDefinitionPatch).GetMethod("GetBaseStat")));

            Patcher.Patch(typeof(LobbySelectTeam).GetMethod("SelectTeam", Hidden), postfix: new HarmonyMethod(typeof(Patches.LobbySelectTeamPatch).GetMethod("Unlocker")));
            Patcher.Patch(typeof(LobbySelectTeam).GetMethod("Update", Hidden), postfix: new HarmonyMethod(typeof(Patches.LobbySelectTeamPatch).GetMethod("Update")));
            Patcher.Patch(typeof(LobbySelectTeam).GetMethod("OnTeamSelected", Hidden), new HarmonyMethod(typeof(Patches.LobbySelectTeamPatch).GetMethod("OnTeamSelected")));
            Patcher.Patch(typeof(LobbyGalleryHandler).GetMethod("OnCharacterSelected", Hidden), new HarmonyMethod(typeof(Patches.LobbyGalleryHandlerPatch).GetMethod("OnCharacterSelected")));
            Patcher.Patch(typeof(MainMenu).GetMethod("Back"), new HarmonyMethod(typeof(Patches.MainMenuPatch).GetMethod("Back")));
            Patcher.Patch(typeof(GameCompass).GetMethod("Start", Hidden), postfix: new HarmonyMethod(typeof(Patches.GameCompassPatch).GetMethod("Start")));
            Patcher.Patch(typeof(GameAmbienceClassic).GetMethod("Start", Hidden), new HarmonyMethod(typeof(Patches.GameAmbienceClassicPatch).GetMethod("Start")));
            Patcher.Patch(typeof(GameAmbienceClassic).GetMethod("updateAmbience", Hidden), new HarmonyMethod(typeof(Patches.GameAmbienceClassicPatch).GetMethod("updateAmbience")));
            // Same getter-patching pattern as the SurvivorData intervals, applied here to the bot
            // movement's Teleport property.
            Patcher.Patch(typeof(MonsterBotEntityMovement).GetProperty("Teleport").GetGetMethod(), new HarmonyMethod(typeof(Patches.MonsterBotEntityMovementPatch).GetMethod("get_Teleport")));
            Patcher.Patch(typeof(FlashlightDefinition).GetMethod("GetStat"), new HarmonyMethod(typeof(Patches.FlashlightDefinitionPatch).GetMethod("GetStat")));
            // Postfix on the SurvivorData constructor with these three parameter types, so the
            // patch runs after the constructor body has finished.
            Patcher.Patch(typeof(SurvivorData).GetConstructor(new Type[] { typeof(SurvivorController), typeof(SurvivorClothingDefinition), typeof(FlashlightDefinition) }),
                postfix: new HarmonyMethod(typeof(Patches.SurvivorDataPatch).GetMethod("Constructor")));
            Patcher.Patch(typeof(EndGameProgress).GetMethod("Continue"), new HarmonyMethod(typeof(Patches.EndGameProgressPatch).GetMethod("Continue")));

            var rankedResult = AccessTools.TypeByName("RankedResult");
            // RankedResult.Continue is non-public and reached through a name-resolved type. Its
            // prefix lives in Patches.RankedResult, separate from the EndGameProgress Continue
            // prefix above.
            Patcher.Patch(rankedResult.GetMethod("Continue", Hidden), new HarmonyMethod(typeof(Patches.RankedResult).GetMethod("Continue")));

            var serverBehaviour = AccessTools.TypeByName("WhiteNoiseNetworkServerBehaviour");
            // SetLevel is looked up as a public instance method on the name-resolved server
            // behaviour type.
            Patcher.Patch(serverBehaviour.GetMethod("SetLevel", PublicInstance), new HarmonyMethod(typeof(Patches.WhiteNoiseNetworkServerBehaviourPatch).GetMethod("SetLevel")));

            Patcher.Patch(typeof(MatchLobby).GetMethod("UpdateHostButtons", Hidden), postfix: new HarmonyMethod(typeof(Patches.MatchLobbyPatch).GetMethod("UpdateHostButtons")));
            Patcher.Patch(typeof(MatchLobby).GetMethod("SetAsReady", Hidden), new HarmonyMethod(typeof(Patches.MatchLobbyPatch).GetMethod("SetAsReady")));
            Patcher.Patch(typeof(GameGlobals).GetMethod("SurvivorWoundedSpeed"), new HarmonyMethod(typeof(Patches.GameGlobalsPatch).GetMethod("SurvivorWoundedSpeed")));
            Patcher.Patch(typeof(SurvivorDefinition).GetMethod("GetStat"), new HarmonyMethod(typeof(Patches.SurvivorDefinitionPatch).GetMethod("GetStat")));
            Patcher.Patch(typeof(SurvivorDefinition).GetMethod("GetBaseStat"), new HarmonyMethod(typeof(Patches.SurvivorDefinitionPatch).GetMethod("GetBaseStat")));
            Patcher.Patch(typeof(MilkNetworkManager).GetMethod("StartGame"), new HarmonyMethod(typeof(Patches.MilkNetworkManagerPatch).GetMethod("StartGame")));
            Patcher.Patch(typeof(SurvivorBotEntityMovement).GetMethod("GetNextBotPath", Hidden), new HarmonyMethod(typeof(Patches.SurvivorBotEntityMovementPatch).GetMethod("GetNextBotPath")));
            Patcher.Patch(typeof(SurvivorBotEntityMovement).GetProperty("Interact").GetGetMethod(), new HarmonyMethod(typeof(Patches.SurvivorBotEntityMovementPatch).GetMethod("Interact")));
            // The CurrentMonsterVisibility getter on SurvivorData gets a prefix from
            // SurvivorBotEntityMovementPatch rather than from SurvivorDataPatch.
            Patcher.Patch(typeof(SurvivorData).GetProperty("CurrentMonsterVisibility").GetGetMethod(), new HarmonyMethod(typeof(Patches.SurvivorBotEntityMovementPatch).GetMethod("SurvivorData_CurrentMonsterVisibility")));

            // Logs the hash MelonLoader reports for this mod's assembly, so the running build can
            // be told apart from others.
            LoggerInstance.Msg("The current version you are running has the following SHA-256 signature: " + MelonAssembly.Hash + ".");

            // Runs only after every patch above has been attached without an exception. Each call
            // names a character definition, one stat and a signed whole-number amount, and here
            // ClassicHannah and Denali both get +2 Hearing.
            Balance.Survivors.Rebalance("ClassicHannah", SurvivorStats.Hearing, 2);
            Balance.Survivors.Rebalance("Denali", SurvivorStats.Hearing, 2);
            // MonsterBanshee and MonsterBrute each appear twice as separate calls: once for
            // Endurance (-2 and -1) and once for Perception (+1 and +2).
            Balance.Monsters.Rebalance("MonsterBanshee", MonsterStats.Endurance, -2);
            Balance.Monsters.Rebalance("MonsterBrute", MonsterStats.Endurance, -1);
            Balance.Monsters.Rebalance("Monster", MonsterStats.Perception, 1);
            Balance.Monsters.Rebalance("MonsterBanshee", MonsterStats.Perception, 1);
            Balance.Monsters.Rebalance("MonsterBrute", MonsterStats.Perception, 2);
            Balance.Monsters.Rebalance("MonsterDemon", MonsterStats.Perception, 1);
        }
    }
}
