/*
 * Changes the game at load time and during play from one BepInEx plugin. Awake binds the config
 * entries, rewrites prefabs, definitions and localized text fetched with Resources.Load, and
 * installs On hooks. Those hooks shorten printer, scrapper and shrine timings, show extra
 * display-only buffs, set custom ping icons and widen the logbook. Awake must call InitConfig
 * before anything else, because almost every later method and hook reads the static ConfigEntry
 * fields it fills. Prefab edits reach every copy spawned afterwards, while objects already placed
 * in a scene are patched by PingIconChanger after each SceneDirector.Start; several hooks
 * unsubscribe themselves after one call, and the static flags RunFirstTimeDone and ChangedColors
 * limit run-start work to the first run. Hooks that change buffs, items or interactables mostly
 * act only when NetworkServer.active is true, so that work happens on the host.
 */
using BepInEx;
using BepInEx.Configuration;
using EntityStates.Duplicator;
using EntityStates.GlobalSkills.LunarDetonator;
using EntityStates.Headstompers;
using EntityStates.Missions.Arena.NullWard;
using R2API;
using R2API.Utils;
using RoR2;
using RoR2.CharacterAI;
using RoR2.EntityLogic;
using RoR2.Hologram;
using RoR2.UI.LogBook;
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Networking;

namespace SlightlyFasterInteractables
{
    /// <summary>
    /// The R2API dependency is marked hard, so BepInEx loads it first. The submodule list names
    /// BuffAPI, LanguageAPI and ItemAPI, which the BuffAPI.Add, LanguageAPI.Add and ItemAPI.Add
    /// calls below use. NetworkCompatibility declares EveryoneMustHaveMod with
    /// EveryoneNeedSameModVersion, so every peer loads the same registered buffs and the same added
    /// item.
    /// </summary>
    [BepInDependency("com.bepis.r2api", BepInDependency.DependencyFlags.HardDependency)]
    [BepInPlugin("com.Quatalia.SlightlyFasterInteractables", "SlightlyFasterInteractables", "1.4.1")]
    [R2API.Utils.R2APISubmoduleDependency(new string[]
    {
            "BuffAPI",
            "LanguageAPI",
            "ItemAPI"
    })]
    [NetworkCompatibility(CompatibilityLevel.EveryoneMustHaveMod, VersionStrictness.EveryoneNeedSameModVersion)]
    public class SlightlyFasterInteractables : BaseUnityPlugin
    {
        // Pearl drop table, loaded once when the plugin object is constructed.
        // Run_onRunDestroyGlobal appends the two entries below to its entries array and
        // Run_onRunStartGlobal strips them again, so they are present between runs and absent
        // while a run is going on.
        public readonly ExplicitPickupDropTable dtPearls = Resources.Load<ExplicitPickupDropTable>("droptables/dtPearls");
        // The entries are kept in readonly fields so that the add at run end and the removals at
        // run start always pass the same two entries. The weights are relative: with only these
        // two in the table, 0.8 against 0.2 gives four Pearl picks for every ShinyPearl pick.
        public readonly ExplicitPickupDropTable.Entry Pearl = new ExplicitPickupDropTable.Entry()
        {
            pickupWeight = 0.8f,
            pickupName = "ItemIndex.Pearl"
        };
        // Paired with Pearl in every add and remove call; the two are never handled separately.
        public readonly ExplicitPickupDropTable.Entry ShinyPearl = new ExplicitPickupDropTable.Entry()
        {
            pickupWeight = 0.2f,
            pickupName = "ItemIndex.ShinyPearl"
        };
        // Shared prefab references that are edited in place. Awake adds a HologramProjector to
        // both and moves the cleanse shrine's first two children, PingInfo gives both a ping icon,
        // and RustyLockboxMethod parents a pivot object under the lockbox prefab.
        public static GameObject GShrineCleanse = Resources.Load<GameObject>("Prefabs/networkedobjects/shrines/ShrineCleanse");
        public static GameObject GLockbox = Resources.Load<GameObject>("Prefabs/networkedobjects/Lockbox");

        //Icon Initializers that will be overwritten by Configs
        public static Sprite AttackIcon = Resources.Load<Sprite>("textures/miscicons/texAttackIcon");

        // Game sprite reused for the four moon battery prefabs in PingInfo, and for moon2
        // batteries and artifactworld setpieces in PingIconChanger.
        public static Sprite CubeIcon = Resources.Load<Sprite>("textures/miscicons/texLunarPillarIcon");
        //Sprites that are used but not configured or have no purpose being configured
        public static Sprite ChestIcon = Resources.Load<Sprite>("textures/miscicons/texInventoryIconOutlined");
        // ChestIcon and ShrineIcon are the fallbacks PingInfo copies into ChestLunarIcon,
        // LegendaryChestIcon, TimedChestIcon and ShrineOrderIcon before deciding whether to
        // replace them with loaded sprites.
        public static Sprite ShrineIcon = Resources.Load<Sprite>("textures/miscicons/texShrineIconOutlined");

        //Textures that are just loaded
        public static Texture RedGoldTitan = Resources.Load<Texture>("textures/bodyicons/TitanGoldBody");

        //Buffs that use existing icons but with changed colors and names
        public static BuffDef FakeHellFire;
        // Each fake BuffDef stays null until BuffColorChanger creates it under its own config
        // entry. Only the hooks installed in the same block read it, plus GetDotDef for the two
        // burn buffs behind the same checks, so a field whose config is off is never read while
        // null.
        public static BuffDef FakePercentBurn;
        public static BuffDef FakeBugWings;
        public static BuffDef FakeStrides;
        public static BuffDef FakeRoseBuckle;
        public static BuffDef FakeFrozen;
        public static BuffDef FakeHeadstompOn;
        public static BuffDef FakeHeadstompOff;
        public static BuffDef FakeFeather;
        public static BuffDef FakeShieldDelay;
        public static BuffDef FakeEgg;
        public static BuffDef FakeHellFireDuration;
        public static BuffDef FakeFrostRelic;

        public static Texture2D BlueGoldTitan;
        // Static, so it lasts across runs in one game session. Run_onRunStartGlobal sets it on the
        // first run start, and every later run skips GetDotDef and the AffixLunar pickup change.
        public static bool RunFirstTimeDone = false;

        //Rects and protters
        private static Rect recnothing = new Rect(0, 0, 0, 0);
        // Sprite rectangles anchored at the texture origin and named after their size. recwide is
        // 384 by 256, rechalftall 256 by 320, rechalfwide 320 by 256 and rectall 256 by 384. The
        // numbered ones are squares with that edge length, and recnothing has zero size.
        private static Rect recwide = new Rect(0, 0, 384, 256);
        private static Rect rechalftall = new Rect(0, 0, 256, 320);
        private static Rect rechalfwide = new Rect(0, 0, 320, 256);
        private static Rect rectall = new Rect(0, 0, 256, 384);
        private static Rect rec512 = new Rect(0, 0, 512, 512);
        private static Rect rec320 = new Rect(0, 0, 320, 320);
        private static Rect rec256 = new Rect(0, 0, 256, 256);
        private static Rect rec192 = new Rect(0, 0, 192, 192);
        private static Rect rec128 = new Rect(0, 0, 128, 128);
        private static Rect rec106 = new Rect(0, 0, 106, 106);
        private static Rect rec64 = new Rect(0, 0, 64, 64);
        // Pivot at the sprite centre, passed to every Sprite.Create call in this class.
        private static Vector2 half = new Vector2(0.5f, 0.5f);
        // Blank textures of fixed size that only back the placeholder sprites below, so those
        // static sprite fields hold a sprite even before PingInfo assigns real images.
        private static Texture2D dummytex192 = new Texture2D(192, 192, TextureFormat.RGBA32, false);
        private static Texture2D dummytex256 = new Texture2D(256, 256, TextureFormat.RGBA32, false);
        private static Texture2D dummytexwide = new Texture2D(384, 256, TextureFormat.RGBA32, false);
        private static Texture2D dummytex320 = new Texture2D(320, 320, TextureFormat.RGBA32, false);
        private static Texture2D dummytex512 = new Texture2D(512, 512, TextureFormat.RGBA32, false);
        private static Texture2D dummytexhalftall = new Texture2D(256, 320, TextureFormat.RGBA32, false);
        // Placeholder sprites. PingInfo swaps in loaded images for CauldronIcon, SeerIcon,
        // ExclamationIcon, PortalIcon and the two primordial icons. The rest get either loaded
        // images or game fallback icons, depending on config. Code that copies one of these fields
        // before PingInfo runs keeps the placeholder; that is why PingInfo assigns the cauldron
        // prefabs again. When ping icons are off, PingInfo never runs and every placeholder stays.
        public static Sprite CauldronIcon = Sprite.Create(dummytex256, rec256, half);
        public static Sprite SeerIcon = Sprite.Create(dummytex256, rec256, half);
        public static Sprite ExclamationIcon = Sprite.Create(dummytex192, rec192, half);
        public static Sprite LegendaryChestIcon = Sprite.Create(dummytexwide, recwide, half);
        public static Sprite ChestLunarIcon = Sprite.Create(dummytex256, rec256, half);
        public static Sprite ShrineOrderIcon = Sprite.Create(dummytex256, rec256, half);
        public static Sprite NullVentIcon = Sprite.Create(dummytex320, rec320, half);
        public static Sprite TimedChestIcon = Sprite.Create(dummytex256, rec256, half);
        // Like the primordial pair below, these are replaced in PingInfo; until then they only
        // hold blank placeholder images.
        public static Sprite PortalIcon = Sprite.Create(dummytexhalftall, rechalftall, half);
        public static Sprite PrimordialTeleporterIcon = Sprite.Create(dummytex512, rechalftall, half);
        public static Sprite PrimordialTeleporterChargedIcon = Sprite.Create(dummytex512, rechalftall, half);

        //Changing Colors
        public static bool ChangedColors = false;

        //Old Printer
        public static AssetBundle MainAssetBundle = LoadAssetBundle(Properties.Resources.oldduplicatorbundle);
        // Models loaded from the embedded asset bundle during static initialisation.
        // DuplicatorModelChanger reads fixed child positions inside each one: GetChild(0), then
        // children 0, 2 and 4 (7 for the wild model). A bundle model with a different hierarchy
        // order would hand over the wrong transforms.
        public static GameObject FBXDuplicatorOld = MainAssetBundle.LoadAsset<GameObject>("Assets/mdlDuplicatorOld/mdlDuplicatorOld.fbx");
        public static GameObject FBXDuplicatorOld2 = MainAssetBundle.LoadAsset<GameObject>("Assets/mdlDuplicatorOld2/mdlDuplicatorOld2.fbx");
        public static GameObject FBXDuplicatorOldMili = MainAssetBundle.LoadAsset<GameObject>("Assets/mdlDuplicatorMiliOld/mdlDuplicatorMiliOld.fbx");
        public static GameObject FBXDuplicatorOldWild = MainAssetBundle.LoadAsset<GameObject>("Assets/mdlDuplicatorWildOld/mdlDuplicatorWildOld.fbx");
        // One animator controller shared by all four printer variants whenever their old model is
        // switched on.
        public static RuntimeAnimatorController OldAnimControll = MainAssetBundle.LoadAsset<RuntimeAnimatorController>("Assets/animationcontroller/animDuplicator.controller");

        //Duplicator Variants
        public static GameObject Duplicator = Resources.Load<GameObject>("Prefabs/networkedobjects/chest/Duplicator");
        // Printer prefabs edited in place by DuplicatorModelChanger. Faster and PingInfo load the
        // same prefabs again by path and edit them as well.
        public static GameObject DuplicatorLarge = Resources.Load<GameObject>("Prefabs/networkedobjects/chest/DuplicatorLarge");
        public static GameObject DuplicatorMili = Resources.Load<GameObject>("Prefabs/networkedobjects/chest/DuplicatorMilitary");
        public static GameObject DuplicatorWild = Resources.Load<GameObject>("Prefabs/networkedobjects/chest/DuplicatorWild");

        //All Arrays
        private static Highlight[] highlightlist;
        // Scratch arrays that one PingIconChanger branch fills with FindObjectsOfType and sets
        // back to null at the end of that branch.
        private static PurchaseInteraction[] purchaserlist;
        private static GenericDisplayNameProvider[] genericlist;
        private static GenericPickupController[] pickuplist;
        private static DummyPingableInteraction[] desertplatelist;
        private static UnlockableGranter[] portalstatuelist;

        //Configs
        public static ConfigEntry<bool> FasterPrinter;
        // Config handles stay null until InitConfig binds them, so any code that reads .Value has
        // to run after Awake has called InitConfig.
        public static ConfigEntry<bool> FasterScrapper;
        public static ConfigEntry<float> FasterShrines;
        public static ConfigEntry<bool> MoreLogEntries;
        public static ConfigEntry<bool> MoreLogEntriesAspect;
        public static ConfigEntry<String> LunarChimeraNameChange;
        public static ConfigEntry<bool> RuinSound;
        public static ConfigEntry<bool> LimboEndingMildChange;
        public static ConfigEntry<bool> AlwaysDisplayLockedArti;
        public static ConfigEntry<bool> ConsumedRustedKeyConfig;
        public static ConfigEntry<bool> UntieredCaptainConfig;


        // Minion portrait switches: Awake reads three of these and LogbookEntryAdder reads the
        // other four, just before the first logbook build.
        public static ConfigEntry<bool> EngiWalkerTurretIconConfig;
        public static ConfigEntry<bool> ProbeIconsConfig;
        public static ConfigEntry<bool> BeetleAllyIconConfig;
        public static ConfigEntry<bool> MissileDroneIconConfig;
        public static ConfigEntry<bool> GoldTitanIconConfig;
        public static ConfigEntry<bool> BlueSquidTurret;
        public static ConfigEntry<bool> BlueHereticConfig;
        public static ConfigEntry<bool> StupidPriceChangerConfig;
        public static ConfigEntry<int> HealingShrineCost;
        public static ConfigEntry<float> HealingShrineMulti;
        public static ConfigEntry<int> GoldShrineCost;
        public static ConfigEntry<int> RadarScannerCost;
        public static ConfigEntry<int> MegaDroneCost;
        public static ConfigEntry<float> BloodShrineMulti;
        public static ConfigEntry<String> PlayerBurnColor;
        public static ConfigEntry<String> EnemyPercentColor;
        public static ConfigEntry<String> BugWingsVisual;
        public static ConfigEntry<bool> StridesVisual;
        public static ConfigEntry<bool> ChangeRepeatBuffColors;
        public static ConfigEntry<bool> HelfireDebuffConfig;
        public static ConfigEntry<bool> RoseBuckleVisual;
        public static ConfigEntry<bool> FrozenVisual;
        public static ConfigEntry<bool> SleepVisual;
        public static ConfigEntry<bool> HeadstomperVisual;
        public static ConfigEntry<bool> FeatherVisual;
        public static ConfigEntry<String> ShieldRegenVisual;
        public static ConfigEntry<bool> EggVisual;
        public static ConfigEntry<bool> TinctureVisual;
        public static ConfigEntry<bool> FrostRelicVisual;

        // Ping icon switches, all read inside PingInfo, which runs only when PingIcons is true.
        public static ConfigEntry<bool> PingIcons;
        public static ConfigEntry<bool> ChestMiscEnable;
        public static ConfigEntry<bool> ChestLargeEnable;
        public static ConfigEntry<bool> ChestCategoryEnable;
        public static ConfigEntry<bool> ChestInvisEnable;
        public static ConfigEntry<bool> ChestLegendaryEnable;
        public static ConfigEntry<bool> ChestCasinoEnable;
        public static ConfigEntry<bool> ShrinesRestEnable;
        public static ConfigEntry<bool> ShrinesMountainEnable;
        public static ConfigEntry<bool> ShrinesGoldEnable;
        public static ConfigEntry<bool> DronesMainEnabled;
        public static ConfigEntry<bool> DronesMegaEnabled;
        public static ConfigEntry<bool> DronesOffensiveEnable;
        public static ConfigEntry<bool> DronesEmergencyEnable;
        public static ConfigEntry<bool> PrintersSpecificEnable;
        public static ConfigEntry<bool> ScrapperEnable;
        public static ConfigEntry<bool> NullSafeVentEnable;
        public static ConfigEntry<bool> PrimordialTPEnable;

        // Colour options, read by StupidColorChanger, LogbookEntryAdder, YellowIconAdder and
        // PingIconChanger.
        public static ConfigEntry<bool> ArtifactOutline;
        public static ConfigEntry<bool> EnableColorChangeModule;
        public static ConfigEntry<bool> YellowEliteEquip;
        public static ConfigEntry<bool> YellowEliteEquipTexture;
        public static ConfigEntry<bool> LunarYellowEliteEquipTexture;
        public static ConfigEntry<String> FakeBlueEquipColor;
        public static ConfigEntry<String> FakeYellowEquipColor;
        public static ConfigEntry<String> FakeBlueYellowEquipColor;
        public static ConfigEntry<String> FakeLunarCoinColor;
        public static ConfigEntry<bool> ChangeDropletColor;

        //Old Printer Changers
        public static ConfigEntry<bool> OldModelDupli;
        // Each old-model switch controls one independent block in DuplicatorModelChanger.
        public static ConfigEntry<bool> OldModelDupliLarge;
        public static ConfigEntry<bool> OldModelDupliMili;
        public static ConfigEntry<bool> OldModelDupliWild;

        //Private Configs
        public static ConfigEntry<String> QuataliaPrivate;
        // Testing entries. DummyModelViewer makes Awake run ModelViewer, and the private string is
        // compared against one fixed word in Awake.
        public static ConfigEntry<bool> DummyModelViewer;

        // Binds every config entry under its section and key. BepInEx stores entries by that pair,
        // so renaming a section or key creates a new entry at its default value and leaves the old
        // stored value unread. Defaults apply only while the config file holds no value for an
        // entry.
        private void InitConfig()
        {
            FasterPrinter = base.Config.Bind<bool>("Faster", "Faster Printers", true, "");
            FasterScrapper = base.Config.Bind<bool>("Faster", "Faster Scrappers", true, "");
            // Faster reads this once, into a local that every shrine hook captures, so edits made
            // while the game runs are not seen until the next launch.
            FasterShrines = base.Config.Bind<float>("Faster", "Time between Shrine uses", 1f, "Vanilla is 2 seconds");

            // Master switch. When false, neither PingInfo nor the PingIconChanger hook runs, so
            // all the chest, shrine, drone and printer icon entries do nothing and the placeholder
            // sprites stay in place.
            PingIcons = base.Config.Bind<bool>("Config", "Enable/Disable Ping Icons", true, "Enable or Disable new Ping Icons in general");
            MoreLogEntries = base.Config.Bind<bool>("Config", "More log entries (Main)", true, "Should the Volatile Battery, Twisted Scav, Newt, Malachite Urchin have a log Entry\nTwisted Scav and Newt Log is unlocked by their respective areas logbook, Malachite Urchin Log is unlocked by looping for the first time.");
            MoreLogEntriesAspect = base.Config.Bind<bool>("Config", "More log entries (Aspects)", true, "Should the vanilla Elite Aspects have a log Entry.\nBoss Equipment won't normally have a yellow background, download BossEquipmentFix to fix that.");
            EngiWalkerTurretIconConfig = base.Config.Bind<bool>("Minion Icons", "Unique Icon for Engis Walker Turrets", true, "");
            ProbeIconsConfig = base.Config.Bind<bool>("Minion Icons", "Unique Icon for Empathy Core Probes", true, "");
            BeetleAllyIconConfig = base.Config.Bind<bool>("Minion Icons", "Updated Icon for Beetle Guard Ally", true, "Red to Blue outline");
            GoldTitanIconConfig = base.Config.Bind<bool>("Minion Icons", "Updated Icon for Aurelionite", false, "Red to Blue outline. Both Friendly and Enemy due to limitations");
            BlueSquidTurret = base.Config.Bind<bool>("Minion Icons", "Updated Icon for Squid Turret", true, "Green to Blue outline.");
            BlueHereticConfig = base.Config.Bind<bool>("Minion Icons", "Updated Icon for Heretic", false, "Red to Blue outline. Not sure why she has a red outline.");
            MissileDroneIconConfig = base.Config.Bind<bool>("Minion Icons", "Updated Icon for Missile Drone", true, "");

            ChangeRepeatBuffColors = base.Config.Bind<bool>("Misc Buff Icon Tweaks", "Change Colors of buffs that use the same color/symbol", true, "");
            StridesVisual = base.Config.Bind<bool>("Misc Buff Icon Tweaks", "Add buff Icon to Strides of Heresy usage", true, "");
            RoseBuckleVisual = base.Config.Bind<bool>("Misc Buff Icon Tweaks", "Add buff Icon to Rose Buckler usage", true, "Might be easy to forget that you have this item and a buff indicator could remind you");
            FrozenVisual = base.Config.Bind<bool>("Misc Buff Icon Tweaks", "Add buff Icon to being Frozen", true, "Adds 4 stacks depleting one every half second as a timer.");
            SleepVisual = base.Config.Bind<bool>("Misc Buff Icon Tweaks", "Acrid Sleep tweaks", true, "Make Acrid immune and make enemies not target him while he's sleeping.");
            HeadstomperVisual = base.Config.Bind<bool>("Misc Buff Icon Tweaks", "Add buff Icon to Headstomper usage", true, "Ready and Cooldown icons just like the bands.");
            FeatherVisual = base.Config.Bind<bool>("Misc Buff Icon Tweaks", "Add buff Icon for Hopoo Feathers", true, "One stack of visual Feather Buff for each bonus mid air jump you can make due to Hopoo Feathers\nCurrently will start displaying the buff after you hit the ground for the next time instead of right after you pick up the item.");
            // BuffColorChanger compares this string exactly. Off skips the feature, and Single and
            // Stacked each install their own hook. Any other text still creates and registers the
            // buff, but no hook ever grants it.
            ShieldRegenVisual = base.Config.Bind<String>("Misc Buff Icon Tweaks", "Add buff Icon for Shield Regen Delay", "Single", "Same icon as Medkit Delay but to show you how long until shields regenerate.\nOptions:\nSingle : 1 Stack, if you use BetterUI you can see the timer anyways so use this\nStacked : 7 stacks deplating 1 per second\nOff");
            EggVisual = base.Config.Bind<bool>("Misc Buff Icon Tweaks", "Add buff Icon to Volcanic Egg usage", true, "Use BetterUI Buff Timers");
            TinctureVisual = base.Config.Bind<bool>("Misc Buff Icon Tweaks", "Add buff Icon to Helfire Tincture usage", true, "Use BetterUI Buff Timers");
            FrostRelicVisual = base.Config.Bind<bool>("Misc Buff Icon Tweaks", "Add buff Icon to Frost Relic effect", true, "Stacks equals active kills");
            // Disabled turns the feature off, MovespeedIcon reuses the game's BugWings icon, and
            // any other value, misspellings included, gets the custom sprite.
            BugWingsVisual = base.Config.Bind<String>("Misc Buff Icon Tweaks", "Add buff icon to Milky Chrysalis usage", "BugupIcon", "Options:\nDisabled\nBugupIcon\nMovespeedIcon\n(It used to have a buff with extra speed but it got removed)");
            // Needs a value ColorUtility.TryParseHtmlString accepts, such as # followed by hex
            // digits. The exact word Disabled turns the feature off, and text that fails to parse
            // falls back to the colour hard-coded in BuffColorChanger.
            EnemyPercentColor = base.Config.Bind<String>("Misc Buff Icon Tweaks", "Color used for Enemy Inflicted Burns/Percent Burns", "#CA3526", "(Hex w. Hashtag)\nSome other buff colors as reference:\nNormal Burn Orange: #E95F32\nBlazing Elite Red: #CA3526\nSun Overheat Orange: #E25B45\nPredatory Orange: #E8813D\nDisabled (If you don't want this)");
            PlayerBurnColor = base.Config.Bind<String>("Misc Buff Icon Tweaks", "Color used for Player/Item Inflicted Burns", "Disabled", "(Hex w. Hashtag)\nIncase you'd rather change the color of player/item burns instead of enemy burns\nDisabled (If you don't want this)");
            HelfireDebuffConfig = base.Config.Bind<bool>("Misc Buff Icon Tweaks", "Debuff Icon for Helfire Tincutre DoT", true, "Only DoT to not have a debuff icon");

            LimboEndingMildChange = base.Config.Bind<bool>("Misc Tweaks", "Limbo Ending log tweaks", true, "When you beat Twisted Scavs the Icons will be White instead of blue/purple like when oblitarating and will say At Peace... in reference to the Moment Whole logbook");
            // LanguageChanger matches only the exact strings Long and Short. Vanilla or any other
            // value leaves the three bodies on their own name tokens.
            LunarChimeraNameChange = base.Config.Bind<String>("Misc Tweaks", "Lunar Chimera name changes", "Long", "Change the name of the 3 Lunar Chimera\nPossible Options\nShort :       Lunar Wisp, Lunar Golem, Lunar Exploder\nLong :       Lunar Chimera (Wisp), Lunar Chimera (Golem), Lunar Chimera (Exploder)\nVanilla :   Lunar Chimera, Lunar Chimera, Lunar Chimera");
            AlwaysDisplayLockedArti = base.Config.Bind<bool>("Misc Tweaks", "Always display Locked Artificer", false, "");
            ConsumedRustedKeyConfig = base.Config.Bind<bool>("Misc Tweaks", "Consumed Rusted Keys", true, "Just like how Dio leaves a Consumed Dio");
            UntieredCaptainConfig = base.Config.Bind<bool>("Misc Tweaks", "Untiered Defensive Microbots", false, "There's no reason for Defensive Microbots to be a Red item but also close to no reason to change it. But for the few that want to they can.");

            OldModelDupli = base.Config.Bind<bool>("Old Printer", "(White) Printer Old Model", false, "Change the model of (White) Printers to the bigger bulkier one used before 1.0");
            OldModelDupliLarge = base.Config.Bind<bool>("Old Printer", "(Green) Printer Old Model", true, "Change the model of (Green) Printers to the bigger bulkier one used before 1.0");
            OldModelDupliMili = base.Config.Bind<bool>("Old Printer", "(Red) Printer Old Model", true, "Change the model of (Red) Printers to the bigger bulkier one used before 1.0");
            OldModelDupliWild = base.Config.Bind<bool>("Old Printer", "(Yellow) Printer Old Model", false, "Change the model of (Yellow) Printers to the bigger bulkier one used before 1.0");

            ChestMiscEnable = base.Config.Bind<bool>("Icons - Chests", "Chests - Misc", true, "Icons for: Equipment Barrel/Multipshop, Lunar Buds");
            ChestCategoryEnable = base.Config.Bind<bool>("Icons - Chests", "Chests - Category", true, "Icons for: Damage Chest, Healing Chest, Utility Chest");
            ChestLargeEnable = base.Config.Bind<bool>("Icons - Chests", "Chests - Large", true, "Icon for: Large Chest/Large Multishop/Casino Chest");
            ChestInvisEnable = base.Config.Bind<bool>("Icons - Chests", "Chests - Invisible", true, "Icon for: Invisible Chest");
            ChestLegendaryEnable = base.Config.Bind<bool>("Icons - Chests", "Chests - Legendary", true, "Icon for: Legendary Chest");
            ChestCasinoEnable = base.Config.Bind<bool>("Icons - Chests", "Chests - Casino", true, "Icon for: Casino Chest (Adaptive Chest)\nIf disabled but Large Chest enabled it will use that icon.");

            ShrinesRestEnable = base.Config.Bind<bool>("Icons - Shrines", "Shrines - Rest", true, "Icons for: Chance Shrine, Blood Shrine, Healing Shrine, Order Shrine");
            ShrinesGoldEnable = base.Config.Bind<bool>("Icons - Shrines", "Shrines - Gold", true, "Icons for: Gold Shrine");
            ShrinesMountainEnable = base.Config.Bind<bool>("Icons - Shrines", "Shrines - Mountain", true, "Icons for: Mountain Shrine");

            DronesMainEnabled = base.Config.Bind<bool>("Icons - Drones", "Drones - Main", true, "Icons for: Turret, Healing Drone/Emergency Drone, Equipment Drone");
            DronesMegaEnabled = base.Config.Bind<bool>("Icons - Drones", "Drones - Mega", true, "Icon for: Mega Drone (TC 280)");
            DronesOffensiveEnable = base.Config.Bind<bool>("Icons - Drones", "Drones - Offensive", true, "Icons for: Flame Drone, Missile Drone");
            DronesEmergencyEnable = base.Config.Bind<bool>("Icons - Drones", "Drones - Emergency", true, "Icon for: Emergency Drone\nIf disabled will use Healing Drone icon if that is enabled.");

            PrintersSpecificEnable = base.Config.Bind<bool>("Icons - Misc", "Printers - Specific", true, "Icons for: Large Printer, Mili Tech Printer, Overgrown Printer\nIf false will use default Printer Icon.");
            ScrapperEnable = base.Config.Bind<bool>("Icons - Misc", "Scrapper", true, "Icons for: Scrapper");
            NullSafeVentEnable = base.Config.Bind<bool>("Icons - Misc", "Void Fields Cell Vent", true, "If true will use unique icon, if fales will use generic Attack icon. Used for both Pinging and Charging.");
            PrimordialTPEnable = base.Config.Bind<bool>("Icons - Misc", "Primordial Teleporter Unique Icon", true, "Unique sprite for pinging and charging Primordial Teleporter based on first games sprite for Divine Teleporter");

            // Gates only the Run.Start hook to StupidColorChanger. LogbookEntryAdder reads
            // YellowEliteEquip and LunarYellowEliteEquipTexture, and Awake reads
            // YellowEliteEquipTexture, without checking this switch.
            EnableColorChangeModule = base.Config.Bind<bool>("Misc Color Changer", "Change colors", false, "If this is turned off nothing in this config category will work\nChange the outline/chat color for Lunar/Elite/Boss Equipment and Lunar Coin\nMust Include Hashtag (They can't be shown in the config description)#\nSome default vanilla color values\nEquipment Orange: #FF8000\nLunar Blue: #307FFF\nBoss Yellow: #FFEB04\nLunar Coin Cost Pink: #C6ADFA");
            YellowEliteEquip = base.Config.Bind<bool>("Misc Color Changer", "Yellow Elite Equip", false, "Change the description color and make them glow yellow in the overworld\nIdeal if you're making them Yellow/Yellow-Orange");
            YellowEliteEquipTexture = base.Config.Bind<bool>("Misc Color Changer", "Yellow Elite Equip (Texture)", false, "Replace the Elite Equipment Icons with ones that have a Yellow outline\nOnly works for the vanilla 5.");
            LunarYellowEliteEquipTexture = base.Config.Bind<bool>("Misc Color Changer", "Yellow Elite Equip for (Perfected Elite Equip) (Both)", false, "Should the changes that are enabled above also apply to Shared Design\nIt normally has a blue outline");
            FakeBlueEquipColor = base.Config.Bind<String>("Misc Color Changer", "Blue Equipment Color", "#76A2FF", "What color should be used for Lunar Equipment (Hex)\nDefault is a lighter very slightly purple blue\nVanilla is Lunar Blue");
            FakeYellowEquipColor = base.Config.Bind<String>("Misc Color Changer", "Elite/Boss Equipment Color", "#FFC814", "What color should be used for Elite/Boss Equipment (Hex)\nDefault is a yellowish orange\nVanilla is Equipment Orange");
            FakeBlueYellowEquipColor = base.Config.Bind<String>("Misc Color Changer", "Elite+Lunar Equipment Color", "#DEDEDE", "What color should be used for Elite/Boss Lunar Equipment (Hex)\nShared Design (Perfected Lunar Equipment) is the only normal item that falls in this catagory\nDefault is a less bright white\nVanilla is Equipment Orange");
            FakeLunarCoinColor = base.Config.Bind<String>("Misc Color Changer", "Lunar Coin Color", "#C6ADFA", "What color should be used for Lunar Coins (Hex)\nDefault is a Lunar Coin Cost mild pink\nVanilla is Lunar Blue");
            ArtifactOutline = base.Config.Bind<bool>("Misc Color Changer", "Artifact Outline (seperate)", false, "Should Artifact Pickups in the Artifact World have a purple (Artifact Color) outline.");
            ChangeDropletColor = base.Config.Bind<bool>("Misc Color Changer", "Update Orb Droplet Color", true, "Should Lunar Equipment use the Blue Orb and Boss Equipment use the Yellow Orb\nIf turned off both will use the Orange Orb like normally");

            // Read once in Awake. The price values below reach the prefabs only when this is true,
            // and only at load.
            StupidPriceChangerConfig = base.Config.Bind<bool>("Price Changer", "Enable Module", false, "If enabled the changes set in the config will apply.");
            HealingShrineCost = base.Config.Bind<int>("Price Changer", "Healing Shrine Price", 25, "Vanilla is 25");
            HealingShrineMulti = base.Config.Bind<float>("Price Changer", "Healing Shrine Price Multiplier on Use", 1.5f, "Vanilla is 1.5");
            GoldShrineCost = base.Config.Bind<int>("Price Changer", "Gold Shrine Price", 200, "Vanilla is 200");
            RadarScannerCost = base.Config.Bind<int>("Price Changer", "Radar Scanner Price", 150, "Vanilla is 150");
            MegaDroneCost = base.Config.Bind<int>("Price Changer", "TC 280 Prototype Price", 350, "Vanilla is 350");
            // StupidPriceChanger writes this straight into ShrineBloodBehavior.goldToPaidHpRatio
            // on the blood shrine prefab.
            BloodShrineMulti = base.Config.Bind<float>("Price Changer", "Blood Shrine Health to Money Ratio", 0.5f, "Vanilla is 0.5. For every 2 health gain 1 gold.");

            DummyModelViewer = base.Config.Bind<bool>("Testing", "Sort of Model Viewer", false, "Just adds basically all mobs to the Logbook");
            QuataliaPrivate = base.Config.Bind<String>("Testing", "Private", "", "");
        }

        // Loads an AssetBundle synchronously from embedded bytes. The MainAssetBundle static
        // initialiser calls it, so a null resource throws here, and the throw surfaces as a failed
        // type initialisation of the plugin class.
        private static AssetBundle LoadAssetBundle(byte[] resourceBytes)
        {
            if (resourceBytes == null) { throw new ArgumentNullException(nameof(resourceBytes)); }

            return AssetBundle.LoadFromMemory(resourceBytes);
        }

// For each printer whose old-model switch is on, this swaps the prefab's DuplicatorMesh for the
// mesh from the matching bundle model. It also moves PickupDisplay and DropPivot to where that
// model has them, rescales and shifts HologramPivot, and installs the shared old animator
// controller. The four blocks are independent and touch only prefabs, so every printer spawned
// after Awake uses the result. Each FindChild expects its child to exist; a missing name throws
// NullReferenceException and halts the rest of Awake.
[Obsolete]
        //Done very Easily by swapping the Meshes
        public void DuplicatorModelChanger()
        {
            if (OldModelDupli.Value)
            {
                // Only sharedMesh is replaced; the renderer and its materials stay as they are on
                // the prefab. The new mesh comes from the third child under the bundle model's
                // first child.
                Duplicator.transform.FindChild("mdlDuplicator").transform.FindChild("DuplicatorMesh").GetComponent<SkinnedMeshRenderer>().sharedMesh = FBXDuplicatorOld.transform.GetChild(0).transform.GetChild(2).GetComponent<SkinnedMeshRenderer>().sharedMesh;
                Duplicator.transform.FindChild("mdlDuplicator").transform.FindChild("PickupDisplay").localPosition = FBXDuplicatorOld.transform.GetChild(0).transform.GetChild(4).localPosition;
                Duplicator.transform.FindChild("mdlDuplicator").transform.FindChild("DropPivot").localPosition = FBXDuplicatorOld.transform.GetChild(0).transform.GetChild(0).localPosition;
                // The same scale of 1.15 and position of (0, 0.55, 1.64) are used for all four
                // variants, so the hologram sits at one fixed offset whichever old model is
                // active.
                Duplicator.transform.FindChild("mdlDuplicator").transform.FindChild("HologramPivot").localScale = new Vector3(1.15f, 1.15f, 1.15f);
                Duplicator.transform.FindChild("mdlDuplicator").transform.FindChild("HologramPivot").localPosition = new Vector3(0, 0.55f, 1.64f);
                Duplicator.transform.FindChild("mdlDuplicator").GetComponent<Animator>().runtimeAnimatorController = OldAnimControll;
            }
            if (OldModelDupliLarge.Value)
            {
                // Only the large printer has RandomizeSplatBias turned off before its mesh swap;
                // the other three variants keep theirs.
                DuplicatorLarge.transform.FindChild("mdlDuplicator").GetComponent<RandomizeSplatBias>().enabled = false;
                DuplicatorLarge.transform.FindChild("mdlDuplicator").transform.FindChild("DuplicatorMesh").GetComponent<SkinnedMeshRenderer>().sharedMesh = FBXDuplicatorOld2.transform.GetChild(0).transform.GetChild(2).GetComponent<SkinnedMeshRenderer>().sharedMesh;
                DuplicatorLarge.transform.FindChild("mdlDuplicator").transform.FindChild("PickupDisplay").localPosition = FBXDuplicatorOld2.transform.GetChild(0).transform.GetChild(4).localPosition;
                DuplicatorLarge.transform.FindChild("mdlDuplicator").transform.FindChild("DropPivot").localPosition = FBXDuplicatorOld2.transform.GetChild(0).transform.GetChild(0).localPosition;
                DuplicatorLarge.transform.FindChild("mdlDuplicator").transform.FindChild("HologramPivot").localScale = new Vector3(1.15f, 1.15f, 1.15f);
                DuplicatorLarge.transform.FindChild("mdlDuplicator").transform.FindChild("HologramPivot").localPosition = new Vector3(0, 0.55f, 1.64f);
                DuplicatorLarge.transform.FindChild("mdlDuplicator").GetComponent<Animator>().runtimeAnimatorController = OldAnimControll;
            }
            if (OldModelDupliMili.Value)
            {
                DuplicatorMili.transform.FindChild("mdlDuplicator").transform.FindChild("DuplicatorMesh").GetComponent<SkinnedMeshRenderer>().sharedMesh = FBXDuplicatorOldMili.transform.GetChild(0).transform.GetChild(2).GetComponent<SkinnedMeshRenderer>().sharedMesh;
                DuplicatorMili.transform.FindChild("mdlDuplicator").transform.FindChild("PickupDisplay").localPosition = FBXDuplicatorOldMili.transform.GetChild(0).transform.GetChild(4).localPosition;
                DuplicatorMili.transform.FindChild("mdlDuplicator").transform.FindChild("DropPivot").localPosition = FBXDuplicatorOldMili.transform.GetChild(0).transform.GetChild(0).localPosition;
                DuplicatorMili.transform.FindChild("mdlDuplicator").transform.FindChild("HologramPivot").localScale = new Vector3(1.15f, 1.15f, 1.15f);
                DuplicatorMili.transform.FindChild("mdlDuplicator").transform.FindChild("HologramPivot").localPosition = new Vector3(0, 0.55f, 1.64f);
                DuplicatorMili.transform.FindChild("mdlDuplicator").GetComponent<Animator>().runtimeAnimatorController = OldAnimControll;
            }
            if (OldModelDupliWild.Value)
            {
                DuplicatorWild.transform.FindChild("mdlDuplicator").transform.FindChild("DuplicatorMesh").GetComponent<SkinnedMeshRenderer>().sharedMesh = FBXDuplicatorOldWild.transform.GetChild(0).transform.GetChild(2).GetComponent<SkinnedMeshRenderer>().sharedMesh;
                // The wild model keeps its pickup display at child 7 rather than child 4 as in the
                // other three models.
                DuplicatorWild.transform.FindChild("mdlDuplicator").transform.FindChild("PickupDisplay").localPosition = FBXDuplicatorOldWild.transform.GetChild(0).transform.GetChild(7).localPosition;
                DuplicatorWild.transform.FindChild("mdlDuplicator").transform.FindChild("DropPivot").localPosition = FBXDuplicatorOldWild.transform.GetChild(0).transform.GetChild(0).localPosition;
                DuplicatorWild.transform.FindChild("mdlDuplicator").transform.FindChild("HologramPivot").localScale = new Vector3(1.15f, 1.15f, 1.15f);
                DuplicatorWild.transform.FindChild("mdlDuplicator").transform.FindChild("HologramPivot").localPosition = new Vector3(0, 0.55f, 1.64f);
                DuplicatorWild.transform.FindChild("mdlDuplicator").GetComponent<Animator>().runtimeAnimatorController = OldAnimControll;
            }
        }

        // Writes the configured prices and ratios straight into the shrine, drone and radar
        // prefabs, so every copy spawned afterwards uses them. It runs once from Awake, so config
        // edits take effect only at the next launch. Resources.Load returns the same loaded asset
        // for a repeated path, so both ShrineHealing lines edit one prefab.
        public void StupidPriceChanger()
        {
            Resources.Load<GameObject>("Prefabs/networkedobjects/brokendrones/MegaDroneBroken").GetComponent<PurchaseInteraction>().cost = MegaDroneCost.Value;
            Resources.Load<GameObject>("Prefabs/networkedobjects/shrines/ShrineHealing").GetComponent<PurchaseInteraction>().cost = HealingShrineCost.Value;
            Resources.Load<GameObject>("Prefabs/networkedobjects/shrines/ShrineHealing").GetComponent<ShrineHealingBehavior>().costMultiplierPerPurchase = HealingShrineMulti.Value;
            Resources.Load<GameObject>("Prefabs/networkedobjects/shrines/ShrineGoldshoresAccess").GetComponent<PurchaseInteraction>().cost = GoldShrineCost.Value;
            Resources.Load<GameObject>("Prefabs/networkedobjects/RadarTower").GetComponent<PurchaseInteraction>().cost = RadarScannerCost.Value;
            Resources.Load<GameObject>("Prefabs/networkedobjects/shrines/ShrineBlood").GetComponent<ShrineBloodBehavior>().goldToPaidHpRatio = BloodShrineMulti.Value;
        }

        // Entry point, called once by Unity when the plugin object starts. The order matters where
        // steps share state. InitConfig fills the config handles that everything else reads.
        // LanguageChanger assigns the placeholder CauldronIcon before PingInfo replaces it.
        // BuffColorChanger creates the fake buffs that GetDotDef links to damage-over-time entries
        // at the first run start.
        public void Awake()
        {
            //Configs--------------
            InitConfig();
            DuplicatorModelChanger();
            // Runs whatever the config says; only the chimera name choice inside it depends on a
            // config entry.
            LanguageChanger();
            if (StupidPriceChangerConfig.Value)
            {
                StupidPriceChanger();
            }
            // Plain string equality, so the match is case-sensitive and any other text, a
            // different capitalisation included, skips the call.
            if (QuataliaPrivate.Value == "RipOff")
            {
                QuataliaRipOff.RipOffAwake();
            }

            //OnRun-----------------
            Run.onRunStartGlobal += Run_onRunStartGlobal;
            // Run start takes the pearl entries out of dtPearls and run destruction puts them
            // back, so the table's contents differ between being inside a run and being between
            // runs.
            Run.onRunDestroyGlobal += Run_onRunDestroyGlobal;





            //Runstart-------------
            Faster();
            // PingInfo builds the sprites that PingIconChanger assigns to scene objects, so it
            // must run before the first scene hook fires. Both are skipped together when ping
            // icons are off.
            if (PingIcons.Value)
            {
                PingInfo();
                On.RoR2.SceneDirector.Start += PingIconChanger;
            }
            if (EnableColorChangeModule.Value)
            {
                // StupidColorChanger unsubscribes itself on its first call, so this hook does no
                // work after the first run has started.
                On.RoR2.Run.Start += StupidColorChanger; //Because BossEquip not Updating and Tier Config

            }
            // Always called; each feature inside checks its own config entry.
            BuffColorChanger();
            if (ConsumedRustedKeyConfig.Value)
            {
                // Creates and registers the consumed key item and installs the purchase hook that
                // hands it out; with the switch off, neither exists.
                CreateUsedKey();
            }
            if (UntieredCaptainConfig.Value)
            {
                // Makes the defensive microbot item untiered and gives it a custom icon.
                // FilterMode.Point turns off texture smoothing, so the small pixel icon stays
                // sharp when scaled; most loaded icons in this class get the same setting.
                Texture2D UntieredCaptainBmp = new Texture2D(128, 128, TextureFormat.DXT5, false);
                ImageConversion.LoadImage(UntieredCaptainBmp, Properties.Resources.texItemUntieredCaptain, false);
                UntieredCaptainBmp.filterMode = FilterMode.Point;
                Sprite UntieredCaptainIcon = Sprite.Create(UntieredCaptainBmp, rec128, half);
                ItemDef DefenseMicrobotDef = Resources.Load<ItemDef>("itemdefs/CaptainDefenseMatrix");
                // Changing tier and icon on the ItemDef asset affects every later read of that
                // definition during the session.
                DefenseMicrobotDef.tier = ItemTier.NoTier;
                DefenseMicrobotDef.pickupIconSprite = UntieredCaptainIcon;
            }

            //Other Stuff-------------
            GLockbox.AddComponent<HologramProjector>();
            On.RoR2.SceneDirector.Awake += RustyLockboxMethod;

            // Rotation is disabled on this projector. Its pivot becomes the shrine's second child
            // in the loop below.
            GShrineCleanse.AddComponent<HologramProjector>().disableHologramRotation = true;
            // Walks the shrine prefab's direct children by position. The first child is raised to
            // local height 0.51, and the second is moved to (0, 0.75, -1.65) and used as the
            // hologram pivot. childIndex stops rising at 2, so later children are left alone.
            // Reordering the prefab's children would move and pick different objects.
            int childIndex = 0;
            foreach (Transform child in GShrineCleanse.transform)
            {
                if (childIndex == 0)
                {
                    childIndex++;
                    child.localPosition = new Vector3(0, 0.51f, 0);
                }
                else if (childIndex == 1)
                {
                    childIndex++;
                    child.localPosition = new Vector3(0f, 0.75f, -1.65f);
                    GShrineCleanse.GetComponent<HologramProjector>().hologramPivot = child;
                }
            }
            // Each time a Void Fields cell enters its active state, this spawns a charging
            // position indicator that follows the cell and shows NullVentIcon. It then arranges
            // for that indicator to be destroyed when the next cell completion state begins. orig
            // runs first, so the state has fully entered before the indicator is wired to the
            // cell's HoldoutZoneController.
            On.EntityStates.Missions.Arena.NullWard.Active.OnEnter += (orig, self) =>
            {
                orig(self); //On Null Cell Charge
                // Built from the game's pillar charging indicator prefab. targetTransform, set
                // next, makes it track the cell's own transform.
                var NullTempPosIndicator = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Prefabs/PositionIndicators/PillarChargingPositionIndicator"), base.transform.position, Quaternion.identity);
                NullTempPosIndicator.name = "NullCellPositionIndicator";
                NullTempPosIndicator.GetComponent<PositionIndicator>().targetTransform = self.outer.transform;
                var Indicator = NullTempPosIndicator.GetComponent<PositionIndicator>().GetComponent<RoR2.UI.ChargeIndicatorController>();
                // Binds the indicator to the cell's HoldoutZoneController. The colours that follow
                // replace the ones inherited from the pillar indicator prefab.
                Indicator.holdoutZoneController = self.outer.GetComponent<HoldoutZoneController>();
                Indicator.spriteBaseColor = new Color(0.915f, 0.807f, 0.915f);
                Indicator.spriteChargedColor = new Color(0.977f, 0.877f, 0.977f);
                Indicator.spriteChargingColor = new Color(0.943f, 0.621f, 0.943f);
                Indicator.spriteFlashColor = new Color(0.92f, 0.411f, 0.92f);
                Indicator.textBaseColor = new Color(0.858f, 0.714f, 0.858f);
                Indicator.textChargingColor = new Color(1.0f, 1.0f, 1.0f);
                // NullVentIcon is read when the cell activates, not when the hook is made. It
                // therefore picks up the sprite PingInfo chose, or the placeholder when ping icons
                // are off.
                Indicator.iconSprites[0].sprite = NullVentIcon;
                // Declared as null first because a lambda cannot refer to the variable in its own
                // initializer. The two-step form lets the handler unsubscribe itself.
                On.EntityStates.Missions.Arena.NullWard.Complete.hook_OnEnter DestroyIndicator = null;
                DestroyIndicator = (orig2, self2) =>
                {
                    orig2(self2); //Actually Destroy Indicator
                    Debug.Log("Destroy NullCell Indicator");
                    UnityEngine.Object.Destroy(NullTempPosIndicator);
                    // Unsubscribing inside the handler limits each activation's handler to one
                    // completion; the next activation subscribes a fresh one for its own
                    // indicator.
                    On.EntityStates.Missions.Arena.NullWard.Complete.OnEnter -= DestroyIndicator;
                };
                On.EntityStates.Missions.Arena.NullWard.Complete.OnEnter += DestroyIndicator;
            };
            // One LunarTrinket entry with a count of 1, placed in a one-element array that all
            // four ScavLunar master prefabs share through their new GivePickupsOnStart components.
            GivePickupsOnStart.ItemInfo TrinketInfo = new GivePickupsOnStart.ItemInfo
            {
                itemString = "LunarTrinket",
                count = 1
            };
            GivePickupsOnStart.ItemInfo[] TrinketInfos = new GivePickupsOnStart.ItemInfo[0];
            // The array Add extension's result is assigned back, which turns the empty array into
            // a one-element array.
            TrinketInfos = TrinketInfos.Add(TrinketInfo);
            // Each prefab gets its own component, but itemInfos points at the same array object in
            // all four, so a later change to that array would show up in every one.
            Resources.Load<GameObject>("prefabs/charactermasters/ScavLunar1Master").AddComponent<GivePickupsOnStart>().itemInfos = TrinketInfos;
            Resources.Load<GameObject>("prefabs/charactermasters/ScavLunar2Master").AddComponent<GivePickupsOnStart>().itemInfos = TrinketInfos;
            Resources.Load<GameObject>("prefabs/charactermasters/ScavLunar3Master").AddComponent<GivePickupsOnStart>().itemInfos = TrinketInfos;
            Resources.Load<GameObject>("prefabs/charactermasters/ScavLunar4Master").AddComponent<GivePickupsOnStart>().itemInfos = TrinketInfos;
            // Retitles and recolours the LimboEnding definition. The new text token is registered
            // in five languages before the ending is pointed at it.
            if (LimboEndingMildChange.Value)
            {
                GameEndingDef LimboEndingMild = Resources.Load<GameEndingDef>("gameendingdefs/LimboEnding");
                LanguageAPI.Add("GAME_RESULT_LIMBOWIN", "At Peace...", "en");
                LanguageAPI.Add("GAME_RESULT_LIMBOWIN", "In Frieden...", "de");
                LanguageAPI.Add("GAME_RESULT_LIMBOWIN", "En Paix...", "FR");
                LanguageAPI.Add("GAME_RESULT_LIMBOWIN", "In Pace...", "IT");
                LanguageAPI.Add("GAME_RESULT_LIMBOWIN", "En Paz...", "es-419");
                LimboEndingMild.endingTextToken = "GAME_RESULT_LIMBOWIN";
                // Color32 channels run from 0 to 255, so alpha 179 is about 70 percent opaque and
                // 128 about half.
                LimboEndingMild.backgroundColor = new Color32(230, 230, 230, 179);
                LimboEndingMild.foregroundColor = new Color32(255, 255, 255, 128);
            }
            #region Wisp of Ages
            // Gives WispSoulBody its own name token in five languages and a custom 128 by 128
            // portrait.
            LanguageAPI.Add("SOULWISP_BODY_NAME", "Soul Wisp", "en");
            LanguageAPI.Add("SOULWISP_BODY_NAME", "Seelenwisch", "de");
            LanguageAPI.Add("SOULWISP_BODY_NAME", "Feu follet d'âme.", "FR");
            LanguageAPI.Add("SOULWISP_BODY_NAME", "Fiamma dell'anima", "IT");
            LanguageAPI.Add("SOULWISP_BODY_NAME", "Soul Wisp", "es-419");
            Texture2D SoulWispIcon = new Texture2D(128, 128, TextureFormat.RGBA32, false);
            ImageConversion.LoadImage(SoulWispIcon, Properties.Resources.texBodyWispSoul, false);
            SoulWispIcon.filterMode = FilterMode.Point;
            // Each line reloads the body prefab by path. Resources.Load returns the same asset
            // each time, so the portrait and the name token land on one CharacterBody.
            Resources.Load<GameObject>("prefabs/characterbodies/WispSoulBody").GetComponent<CharacterBody>().portraitIcon = SoulWispIcon;
            Resources.Load<GameObject>("prefabs/characterbodies/WispSoulBody").GetComponent<CharacterBody>().baseNameToken = "SOULWISP_BODY_NAME";

            // Reads the artifact shell's portrait once and gives that same Texture to four other
            // bodies.
            Texture blueOrb = Resources.Load<GameObject>("prefabs/characterbodies/ArtifactShellBody").GetComponent<CharacterBody>().portraitIcon;
            Resources.Load<GameObject>("prefabs/characterbodies/ExplosivePotDestructibleBody").GetComponent<CharacterBody>().portraitIcon = blueOrb;
            Resources.Load<GameObject>("prefabs/characterbodies/FusionCellDestructibleBody").GetComponent<CharacterBody>().portraitIcon = blueOrb;
            Resources.Load<GameObject>("prefabs/characterbodies/TimeCrystalBody").GetComponent<CharacterBody>().portraitIcon = blueOrb;
            Resources.Load<GameObject>("prefabs/characterbodies/AltarSkeletonBody").GetComponent<CharacterBody>().portraitIcon = blueOrb;
            #endregion

            #region Icon things
            // Only sets the subtitle token key on the exploder body; this class registers no text
            // for that key.
            Resources.Load<GameObject>("prefabs/characterbodies/LunarExploderBody").GetComponent<CharacterBody>().subtitleNameToken = "LUNAREXPLODER_BODY_SUBTITLE";
            // YellowIconAdder runs whatever EnableColorChangeModule is set to; it swaps only the
            // equipment icons.
            if (YellowEliteEquipTexture.Value)
            {
                YellowIconAdder();
            }
            #endregion
            // LogbookEntryAdder removes itself at its end, so it wraps only the first logbook
            // build.
            On.RoR2.UI.LogBook.LogBookController.BuildStaticData += LogbookEntryAdder;
            // Optional portrait swaps for minion bodies, each a 128 by 128 embedded image with
            // point filtering, written to the CharacterBody prefab so later spawns use it.
            if (EngiWalkerTurretIconConfig.Value)
            {
                Texture2D Icon = new Texture2D(128, 128, TextureFormat.RGBA32, false);
                ImageConversion.LoadImage(Icon, Properties.Resources.texBodyEngiWalkerTurret, false);
                Icon.filterMode = FilterMode.Point;
                Resources.Load<GameObject>("prefabs/characterbodies/EngiWalkerTurretBody").GetComponent<CharacterBody>().portraitIcon = Icon;
            }
            if (ProbeIconsConfig.Value)
            {
                // Both probe colours are loaded into separate textures and assigned to their
                // matching buddy bodies.
                Texture2D GreenIcon = new Texture2D(128, 128, TextureFormat.RGBA32, false);
                ImageConversion.LoadImage(GreenIcon, Properties.Resources.texBodyRoboBallBuddyGreen, false);
                GreenIcon.filterMode = FilterMode.Point;
                Texture2D RedIcon = new Texture2D(128, 128, TextureFormat.RGBA32, false);
                ImageConversion.LoadImage(RedIcon, Properties.Resources.texBodyRoboBallBuddyRed, false);
                RedIcon.filterMode = FilterMode.Point;
                Resources.Load<GameObject>("prefabs/characterbodies/RoboBallRedBuddyBody").GetComponent<CharacterBody>().portraitIcon = RedIcon;
                Resources.Load<GameObject>("prefabs/characterbodies/RoboBallGreenBuddyBody").GetComponent<CharacterBody>().portraitIcon = GreenIcon;
            }
            if (MissileDroneIconConfig.Value)
            {
                Texture2D Icon = new Texture2D(128, 128, TextureFormat.RGBA32, false);
                ImageConversion.LoadImage(Icon, Properties.Resources.texBodyMissileDrone, false);
                Icon.filterMode = FilterMode.Point;
                Resources.Load<GameObject>("prefabs/characterbodies/MissileDroneBody").GetComponent<CharacterBody>().portraitIcon = Icon;
            }
            //Drones-------
            AISkillDriver[] DroneDriverList = Resources.Load<GameObject>("prefabs/charactermasters/EquipmentDroneMaster").GetComponents<AISkillDriver>();
            // Lets the equipment drone fire its equipment from the five listed AI skill drivers.
            // Matching is a case-sensitive substring test on customName, so a driver whose name
            // contains none of these strings keeps its setting.
            for (int i = 0; i < DroneDriverList.Length; i++)
            {
                if (DroneDriverList[i].customName.Contains("IdleNearLeaderWhenNoEnemies") || DroneDriverList[i].customName.Contains("ChaseDownRandomEnemiesIfLeaderIsDead") || DroneDriverList[i].customName.Contains("FireLongRange") || DroneDriverList[i].customName.Contains("FireShotgun") || DroneDriverList[i].customName.Contains("BackUpIfClose"))
                {
                    DroneDriverList[i].shouldFireEquipment = true;
                }
            }
            // Adds a sound to the lunar detonation state after orig runs. There is no server check
            // here, so it plays on whichever peer runs the state.
            On.EntityStates.GlobalSkills.LunarDetonator.Detonate.OnEnter += (orig, Self) =>
            {
                orig(Self);
                RoR2.Util.PlaySound("Play_item_proc_dagger_impact", Self.outer.gameObject);
            };
            if (DummyModelViewer.Value)
            {
                // Testing aid only; with DummyModelViewer off none of its prefab changes happen.
                ModelViewer();
            }
        }

        // Registers English text tokens, plus German for the chimera names, and points several
        // prefabs at them. It also rewrites some description tokens directly. It sets the three
        // cauldron prefabs' ping icon to the current CauldronIcon, which at this point in Awake is
        // still the placeholder.
        public static void LanguageChanger()
        {
            // LanguageAPI.Add registers a string under a token key for one language. Nothing in
            // this class assigns DRONE_MEGA_CONTEXT, LOCKEDTREEBOT_CONTEXT, CHEST2_CONTEXT or the
            // two MULTISHOP CONTEXT keys to an object, so they show only where game objects
            // already use those keys.
            LanguageAPI.Add("DRONE_MEGA_CONTEXT", "Repair TC-280", "en");
            LanguageAPI.Add("LOCKEDTREEBOT_CONTEXT", "Repair the survivor", "en");
            LanguageAPI.Add("CHEST2_CONTEXT", "Open Large chest", "en");

            LanguageAPI.Add("MULTISHOP_LARGE_TERMINAL_NAME", "Large Multishop Terminal", "en");
            LanguageAPI.Add("MULTISHOP_LARGE_TERMINAL_CONTEXT", "Open terminal", "en");

            LanguageAPI.Add("MULTISHOP_EQUIPMENT_TERMINAL_NAME", "Equipment Shop Terminal", "en");
            LanguageAPI.Add("MULTISHOP_EQUIPMENT_TERMINAL_CONTEXT", "Open terminal", "en");

            LanguageAPI.Add("DUPLICATOR_LARGE_NAME", "Large 3D Printer", "en");
            LanguageAPI.Add("DUPLICATOR_LARGE_CONTEXT", "Use Large 3D Printer", "en");
            // Only these display and context tokens point at the new keys; the large printer is
            // the one prefab that also gets a new context key.
            Resources.Load<GameObject>("Prefabs/networkedobjects/chest/MultiShopLargeTerminal").GetComponent<PurchaseInteraction>().displayNameToken = "MULTISHOP_LARGE_TERMINAL_NAME";
            Resources.Load<GameObject>("Prefabs/networkedobjects/chest/MultiShopEquipmentTerminal").GetComponent<PurchaseInteraction>().displayNameToken = "MULTISHOP_EQUIPMENT_TERMINAL_NAME";
            Resources.Load<GameObject>("Prefabs/networkedobjects/chest/DuplicatorLarge").GetComponent<PurchaseInteraction>().displayNameToken = "DUPLICATOR_LARGE_NAME";
            Resources.Load<GameObject>("Prefabs/networkedobjects/chest/DuplicatorLarge").GetComponent<PurchaseInteraction>().contextToken = "DUPLICATOR_LARGE_CONTEXT";

            // CauldronIcon is still the placeholder sprite here. PingInfo assigns the loaded
            // sprite to the same three prefabs again; without ping icons they keep the
            // placeholder.
            Resources.Load<GameObject>("Prefabs/networkedobjects/LunarCauldron, GreenToRed Variant").GetComponent<PingInfoProvider>().pingIconOverride = CauldronIcon;
            Resources.Load<GameObject>("Prefabs/networkedobjects/LunarCauldron, WhiteToGreen").GetComponent<PingInfoProvider>().pingIconOverride = CauldronIcon;
            Resources.Load<GameObject>("Prefabs/networkedobjects/LunarCauldron, RedToWhite Variant").GetComponent<PingInfoProvider>().pingIconOverride = CauldronIcon;

            // The description text, style tags included, is written straight into descriptionToken
            // rather than under a key registered through LanguageAPI. The volatile battery and
            // aspect lines below do the same.
            Resources.Load<ItemDef>("itemdefs/TonicAffliction").descriptionToken = "<style=cIsHealth>Reduce ALL stats by -5% </style><style=cStack>(-5% per stack)</style><style=cIsHealth> when not under the effects of Spinel Tonic</style>";
            //LoD
            Resources.Load<EquipmentDef>("equipmentdefs/QuestVolatileBattery").descriptionToken = "Falling below <style=cIsHealth>50% health</style> causes this to explode in a large radius dealing <style=cIsDamage>300% the carriers maximum health as damage</style>. Consumed on usage.";
            //Elite Aspects
            Resources.Load<EquipmentDef>("equipmentdefs/AffixRed").descriptionToken = "Attacks <style=cIsDamage>ignite</style> enemies dealing <style=cIsDamage>200%</style> base damage over time. Leave behind a <style=cIsDamage>fire trail</style> dealing damage on contact.";
            Resources.Load<EquipmentDef>("equipmentdefs/AffixBlue").descriptionToken = "All attacks leave a <style=cIsDamage>lightning orb</style> which explodes after <style=cIsUtility>1.5s</style> dealing <style=cIsDamage>50%</style> TOTAL damage. <style=cIsHealing>Convert 50%</style> of your <style=cIsHealing>health</style> into <style=cIsHealing>shields</style>.";
            Resources.Load<EquipmentDef>("equipmentdefs/AffixWhite").descriptionToken = "<style=cIsUtility>Slow</style> enemies on hit for <style=cIsUtility>-80% movement speed</style> for <style=cIsUtility>1.5s</style>. <style=cDeath>On death</style> leave an ice explosion <style=cIsUtility>freezing</style> enemies for <style=cIsUtility>1.5s</style>.";
            Resources.Load<EquipmentDef>("equipmentdefs/AffixPoison").descriptionToken = "Enemies hit will have their <style=cIsHealing>healing disabled</style> for <style=cIsUtility>8s</style>. Periodically shoot out 3 <style=cIsDamage>spike clusters</style> dealing <style=cIsDamage>100%</style> base damage. <style=cDeath>On death</style> leave a <style=cIsDamage>Malachite Urchin</style> lasting <style=cIsUtility>20s</style>.";
            Resources.Load<EquipmentDef>("equipmentdefs/AffixHaunted").descriptionToken = "<style=cIsUtility>Slow</style> enemies on hit for <style=cIsUtility>-80% movement speed</style> for <style=cIsUtility>3s</style>. <style=cIsUtility>Cloak</style> all allies in a large radius.";
            Resources.Load<EquipmentDef>("equipmentdefs/AffixLunar").descriptionToken = "<style=cIsUtility>Cripple</style> enemies on hit for <style=cIsUtility>4s</style> reducing <style=cIsUtility>movement speed</style> by <style=cIsUtility>50%</style> and <style=cIsDamage>armor</style> by <style=cIsDamage>20</style>. Periodically shoot out 4 orbs dealing <style=cIsDamage>30%</style> base damage when attacking. <style=cIsHealing>Convert</style> all but <style=cIsHealing>1 health</style> into <style=cIsHealing>regenerating shields</style>.";

            // Both name sets are registered in English and German whatever the config says. The
            // choice below only decides which keys the three body prefabs use.
            LanguageAPI.Add("LUNARWISP_BODY_NAME_LONG", "Lunar Chimera (Wisp)", "en");
            LanguageAPI.Add("LUNARGOLEM_BODY_NAME_LONG", "Lunar Chimera (Golem)", "en");
            LanguageAPI.Add("LUNAREXPLODER_BODY_NAME_LONG", "Lunar Chimera (Exploder)", "en");
            LanguageAPI.Add("LUNARWISP_BODY_NAME_LONG", "Mondchimäre (Wisch)", "de");
            LanguageAPI.Add("LUNARGOLEM_BODY_NAME_LONG", "Mondchimäre (Golem)", "de");
            LanguageAPI.Add("LUNAREXPLODER_BODY_NAME_LONG", "Mondchimäre (Sprengkapsel)", "de");

            LanguageAPI.Add("LUNARWISP_BODY_NAME_SHORT", "Lunar Wisp", "en");
            LanguageAPI.Add("LUNARGOLEM_BODY_NAME_SHORT", "Lunar Golem", "en");
            LanguageAPI.Add("LUNAREXPLODER_BODY_NAME_SHORT", "Lunar Exploder", "en");
            LanguageAPI.Add("LUNARWISP_BODY_NAME_SHORT", "Mond Wisch", "de");
            LanguageAPI.Add("LUNARGOLEM_BODY_NAME_SHORT", "Mond Golem", "de");
            LanguageAPI.Add("LUNAREXPLODER_BODY_NAME_SHORT", "Mond Sprengkapsel", "de");
            if (LunarChimeraNameChange.Value == "Long")
            {
                // The exploder body also got a subtitle token in Awake; only its base name token
                // changes here.
                Resources.Load<GameObject>("prefabs/characterbodies/LunarWispBody").GetComponent<CharacterBody>().baseNameToken = "LUNARWISP_BODY_NAME_LONG";
                Resources.Load<GameObject>("prefabs/characterbodies/LunarGolemBody").GetComponent<CharacterBody>().baseNameToken = "LUNARGOLEM_BODY_NAME_LONG";
                Resources.Load<GameObject>("prefabs/characterbodies/LunarExploderBody").GetComponent<CharacterBody>().baseNameToken = "LUNAREXPLODER_BODY_NAME_LONG";
            }
            else if (LunarChimeraNameChange.Value == "Short")
            {
                Resources.Load<GameObject>("prefabs/characterbodies/LunarWispBody").GetComponent<CharacterBody>().baseNameToken = "LUNARWISP_BODY_NAME_SHORT";
                Resources.Load<GameObject>("prefabs/characterbodies/LunarGolemBody").GetComponent<CharacterBody>().baseNameToken = "LUNARGOLEM_BODY_NAME_SHORT";
                Resources.Load<GameObject>("prefabs/characterbodies/LunarExploderBody").GetComponent<CharacterBody>().baseNameToken = "LUNAREXPLODER_BODY_NAME_SHORT";
            }
        }

        // Testing aid that gives a long list of bodies a DeathRewards log unlockable copied from
        // BeetleBody, and gives four of them custom 256 by 256 portraits. AddComponent is used on
        // bodies that carry no DeathRewards and GetComponent on those that do. Swapping the two
        // for a body would either add a second component or fail with a null reference.
        public static void ModelViewer()
        {
            Texture2D ArchWispIcon = new Texture2D(256, 256, TextureFormat.RGBA32, false);
            ImageConversion.LoadImage(ArchWispIcon, Properties.Resources.autogen_ArchWispBody, false);
            ArchWispIcon.filterMode = FilterMode.Point;
            Texture2D AncientWispIcon = new Texture2D(256, 256, TextureFormat.RGBA32, false);
            ImageConversion.LoadImage(AncientWispIcon, Properties.Resources.autogen_AncientWispBody, false);
            AncientWispIcon.filterMode = FilterMode.Point;
            Texture2D HANDIcon = new Texture2D(256, 256, TextureFormat.RGBA32, false);
            ImageConversion.LoadImage(HANDIcon, Properties.Resources.autogen_HANDBody, false);
            HANDIcon.filterMode = FilterMode.Point;
            Texture2D BanditIcon = new Texture2D(256, 256, TextureFormat.RGBA32, false);
            ImageConversion.LoadImage(BanditIcon, Properties.Resources.a_texBodyOldBanditIcon, false);
            BanditIcon.filterMode = FilterMode.Point;
            Resources.Load<GameObject>("prefabs/characterbodies/ArchWispBody").GetComponent<CharacterBody>().portraitIcon = ArchWispIcon;
            Resources.Load<GameObject>("prefabs/characterbodies/AncientWispBody").GetComponent<CharacterBody>().portraitIcon = AncientWispIcon;
            Resources.Load<GameObject>("prefabs/characterbodies/HANDBody").GetComponent<CharacterBody>().portraitIcon = HANDIcon;
            Resources.Load<GameObject>("prefabs/characterbodies/BanditBody").GetComponent<CharacterBody>().portraitIcon = BanditIcon;

            // Read once from BeetleBody and given unchanged to every body listed below.
            UnlockableDef BeetleLogUnlock = Resources.Load<GameObject>("prefabs/characterbodies/BeetleBody").GetComponent<DeathRewards>().logUnlockableDef;
            Resources.Load<GameObject>("prefabs/characterbodies/RoboBallRedBuddyBody").AddComponent<DeathRewards>().logUnlockableDef = BeetleLogUnlock;
            Resources.Load<GameObject>("prefabs/characterbodies/RoboBallGreenBuddyBody").AddComponent<DeathRewards>().logUnlockableDef = BeetleLogUnlock;
            Resources.Load<GameObject>("prefabs/characterbodies/EngiTurretBody").AddComponent<DeathRewards>().logUnlockableDef = BeetleLogUnlock;
            Resources.Load<GameObject>("prefabs/characterbodies/EngiWalkerTurretBody").AddComponent<DeathRewards>().logUnlockableDef = BeetleLogUnlock;

            // These two bodies already carry DeathRewards, so only the unlockable is replaced.
            Resources.Load<GameObject>("prefabs/characterbodies/BeetleGuardAllyBody").GetComponent<DeathRewards>().logUnlockableDef = BeetleLogUnlock;
            Resources.Load<GameObject>("prefabs/characterbodies/ClayBody").GetComponent<DeathRewards>().logUnlockableDef = BeetleLogUnlock;

            //Wisps
            Resources.Load<GameObject>("prefabs/characterbodies/ArchWispBody").GetComponent<DeathRewards>().logUnlockableDef = BeetleLogUnlock;
            Resources.Load<GameObject>("prefabs/characterbodies/AncientWispBody").GetComponent<DeathRewards>().logUnlockableDef = BeetleLogUnlock;
            //Bros
            Resources.Load<GameObject>("prefabs/characterbodies/BrotherGlassBody").GetComponent<DeathRewards>().logUnlockableDef = BeetleLogUnlock;
            Resources.Load<GameObject>("prefabs/characterbodies/BrotherHurtBody").GetComponent<DeathRewards>().logUnlockableDef = BeetleLogUnlock;
            Resources.Load<GameObject>("prefabs/characterbodies/ParentPodBody").GetComponent<DeathRewards>().logUnlockableDef = BeetleLogUnlock;

            // From here the bodies get a new DeathRewards component, except WispSoulBody, which
            // already has one.
            Resources.Load<GameObject>("prefabs/characterbodies/SquidTurretBody").AddComponent<DeathRewards>().logUnlockableDef = BeetleLogUnlock;
            Resources.Load<GameObject>("prefabs/characterbodies/AltarSkeletonBody").AddComponent<DeathRewards>().logUnlockableDef = BeetleLogUnlock;
            Resources.Load<GameObject>("prefabs/characterbodies/ArtifactShellBody").AddComponent<DeathRewards>().logUnlockableDef = BeetleLogUnlock;
            Resources.Load<GameObject>("prefabs/characterbodies/ExplosivePotDestructibleBody").AddComponent<DeathRewards>().logUnlockableDef = BeetleLogUnlock;
            Resources.Load<GameObject>("prefabs/characterbodies/FusionCellDestructibleBody").AddComponent<DeathRewards>().logUnlockableDef = BeetleLogUnlock;
            Resources.Load<GameObject>("prefabs/characterbodies/BanditBody").AddComponent<DeathRewards>().logUnlockableDef = BeetleLogUnlock;
            Resources.Load<GameObject>("prefabs/characterbodies/WispSoulBody").GetComponent<DeathRewards>().logUnlockableDef = BeetleLogUnlock;
            Resources.Load<GameObject>("prefabs/characterbodies/HANDBody").AddComponent<DeathRewards>().logUnlockableDef = BeetleLogUnlock;

            //Drones
            Resources.Load<GameObject>("prefabs/characterbodies/BackupDroneBody").AddComponent<DeathRewards>().logUnlockableDef = BeetleLogUnlock;
            Resources.Load<GameObject>("prefabs/characterbodies/EmergencyDroneBody").AddComponent<DeathRewards>().logUnlockableDef = BeetleLogUnlock;
            Resources.Load<GameObject>("prefabs/characterbodies/Drone2Body").AddComponent<DeathRewards>().logUnlockableDef = BeetleLogUnlock;
            Resources.Load<GameObject>("prefabs/characterbodies/Drone1Body").AddComponent<DeathRewards>().logUnlockableDef = BeetleLogUnlock;
            Resources.Load<GameObject>("prefabs/characterbodies/FlameDroneBody").AddComponent<DeathRewards>().logUnlockableDef = BeetleLogUnlock;
            Resources.Load<GameObject>("prefabs/characterbodies/MegaDroneBody").AddComponent<DeathRewards>().logUnlockableDef = BeetleLogUnlock;
            Resources.Load<GameObject>("prefabs/characterbodies/MissileDroneBody").AddComponent<DeathRewards>().logUnlockableDef = BeetleLogUnlock;
            Resources.Load<GameObject>("prefabs/characterbodies/EquipmentDroneBody").AddComponent<DeathRewards>().logUnlockableDef = BeetleLogUnlock;
            Resources.Load<GameObject>("prefabs/characterbodies/Turret1Body").AddComponent<DeathRewards>().logUnlockableDef = BeetleLogUnlock;
        }

        //Logbook edits
        public static void LogbookEntryAdder(On.RoR2.UI.LogBook.LogBookController.orig_BuildStaticData orig)
        {
            // Wraps the game's logbook build. Portrait changes come first, then definitions are
            // altered so orig builds its entries from them, and after orig most of those
            // alterations are rolled back. The method unsubscribes itself at the end, so all of
            // this happens once per game session.
            if (BeetleAllyIconConfig.Value)
            {
                //Beetle Guard Ally
                Texture2D BeetleGuardAllyRed = new Texture2D(128, 128, TextureFormat.RGBA32, false);
                ImageConversion.LoadImage(BeetleGuardAllyRed, Properties.Resources.texBodyBeetleGuardAlly, false);
                BeetleGuardAllyRed.filterMode = FilterMode.Point;
                Resources.Load<GameObject>("prefabs/characterbodies/BeetleGuardAllyBody").GetComponent<CharacterBody>().portraitIcon = BeetleGuardAllyRed;
            }

            // The squid turret and heretic textures are created as DXT5, unlike the RGBA32 ones
            // around them, and get point filtering like the rest.
            if (BlueSquidTurret.Value)
            {
                //Squid Turret
                Texture2D ArtiBody = new Texture2D(128, 128, TextureFormat.DXT5, false);
                ImageConversion.LoadImage(ArtiBody, Properties.Resources.texBodySquidTurret, false);
                ArtiBody.filterMode = FilterMode.Point;
                Resources.Load<GameObject>("prefabs/characterbodies/SquidTurretBody").GetComponent<CharacterBody>().portraitIcon = ArtiBody;
            }
            if (BlueHereticConfig.Value)
            {
                //Heretic
                Texture2D HereticOG = new Texture2D(128, 128, TextureFormat.DXT5, false);
                ImageConversion.LoadImage(HereticOG, Properties.Resources.texBodyHeretic, false);
                HereticOG.filterMode = FilterMode.Point;
                Resources.Load<GameObject>("prefabs/characterbodies/HereticBody").GetComponent<CharacterBody>().portraitIcon = HereticOG;
            }
            if (GoldTitanIconConfig.Value)
            {
                Texture2D TitanGoldBody = new Texture2D(128, 128, TextureFormat.RGBA32, false);
                ImageConversion.LoadImage(TitanGoldBody, Properties.Resources.texBodyTitanGoldAlly, false);
                TitanGoldBody.filterMode = FilterMode.Point;
                Resources.Load<GameObject>("prefabs/characterbodies/TitanGoldBody").GetComponent<CharacterBody>().portraitIcon = TitanGoldBody;
            }
            if (MoreLogEntries.Value)
            {
                // BrotherBody's log unlockable is lent to three bodies while orig builds the
                // logbook. After orig, the scavenger and the shopkeeper get the limbo and bazaar
                // scene unlockables in its place.
                UnlockableDef BrotherLogUnlock = Resources.Load<GameObject>("prefabs/characterbodies/BrotherBody").GetComponent<DeathRewards>().logUnlockableDef;
                //Twisted Scav
                Resources.Load<GameObject>("prefabs/characterbodies/ScavLunar3Body").GetComponent<CharacterBody>().baseNameToken = "SCAVLUNAR_BODY_SUBTITLE";
                Resources.Load<GameObject>("prefabs/characterbodies/ScavLunar3Body").GetComponent<DeathRewards>().logUnlockableDef = BrotherLogUnlock;
                //Newt
                Resources.Load<GameObject>("prefabs/characterbodies/ShopkeeperBody").GetComponent<DeathRewards>().logUnlockableDef = BrotherLogUnlock;
                //Urchin Turret
                Resources.Load<GameObject>("prefabs/characterbodies/UrchinTurretBody").AddComponent<DeathRewards>().logUnlockableDef = BrotherLogUnlock;
                //Volatile Battery
                Resources.Load<EquipmentDef>("equipmentdefs/QuestVolatileBattery").canDrop = true;
            }
            //Making sure we remove/add the Malachite Urchin equip-------------

            Resources.Load<EquipmentDef>("equipmentdefs/AffixLunar").isLunar = true;
            if (MoreLogEntriesAspect.Value)
            {
                // Scans every equipment definition by index and picks names containing Affix,
                // skipping any that also contain Gold, Echo or Yellow. The matches get boss
                // colouring when YellowEliteEquip is on, and canDrop true for the build.
                for (int i = 0; i < EquipmentCatalog.equipmentCount; i++)
                {
                    string AssetName = EquipmentCatalog.GetEquipmentDef((EquipmentIndex)i).name;
                    if (AssetName.Contains("Affix"))
                    {
                        if (AssetName.Contains("Gold") || AssetName.Contains("Echo") || AssetName.Contains("Yellow"))
                        {
                            //Gold and Echo doesn't work, gold's just lunar equivalent and echo isn't lunar but shares the lunar color
                        }
                        else
                        {
                            if (YellowEliteEquip.Value)
                            {
                                EquipmentCatalog.GetEquipmentDef((EquipmentIndex)i).isBoss = true;
                                EquipmentCatalog.GetEquipmentDef((EquipmentIndex)i).colorIndex = ColorCatalog.ColorIndex.BossItem; //Yellowish
                            }
                            // Evaluated once per matching affix, but it always writes the same
                            // values to AffixLunar, so the number of matches does not change the
                            // result.
                            if (LunarYellowEliteEquipTexture.Value && YellowEliteEquip.Value)
                            {
                                Resources.Load<EquipmentDef>("equipmentdefs/AffixLunar").isBoss = true;
                                Resources.Load<EquipmentDef>("equipmentdefs/AffixLunar").colorIndex = ColorCatalog.ColorIndex.BossItem;
                            }
                            else
                            {
                                Resources.Load<EquipmentDef>("equipmentdefs/AffixLunar").isBoss = false;
                                Resources.Load<EquipmentDef>("equipmentdefs/AffixLunar").colorIndex = ColorCatalog.ColorIndex.LunarItem;
                            }

                            // Raised for every matching affix, not only when the yellow options
                            // are on; the loop after orig lowers it again.
                            EquipmentCatalog.GetEquipmentDef((EquipmentIndex)i).canDrop = true;
                        }
                    }

                }

            }
            // orig builds the logbook from the definitions as altered above. That is why the
            // alterations come before this call and the rollback after it.
            orig();

            //Removing / Making sure Malachite Urchin Equip isn't in the normal pool anymore
            if (MoreLogEntries.Value)
            {
                // Restores the scavenger's name token and swaps the lent unlockables for the
                // scene-based ones.
                Resources.Load<GameObject>("prefabs/characterbodies/ScavLunar3Body").GetComponent<CharacterBody>().baseNameToken = "SCAVLUNAR3_BODY_NAME";
                Resources.Load<GameObject>("prefabs/characterbodies/ScavLunar3Body").GetComponent<DeathRewards>().logUnlockableDef = SceneCatalog.GetUnlockableLogFromSceneName("limbo");
                Resources.Load<GameObject>("prefabs/characterbodies/ShopkeeperBody").GetComponent<DeathRewards>().logUnlockableDef = SceneCatalog.GetUnlockableLogFromSceneName("bazaar");
                Resources.Load<EquipmentDef>("equipmentdefs/QuestVolatileBattery").canDrop = false;
            }
            // Rollback loop with the same name filter. Every matching affix goes back to the
            // Equipment colour and canDrop false, regardless of which configs changed it before
            // the build.
            for (int i = 0; i < EquipmentCatalog.equipmentCount; i++)
            {
                string AssetName = EquipmentCatalog.GetEquipmentDef((EquipmentIndex)i).name;
                if (AssetName.Contains("Affix"))
                {
                    if (AssetName.Contains("Gold") || AssetName.Contains("Echo") || AssetName.Contains("Yellow"))
                    {
                        //Gold and Echo doesn't work, gold's just lunar equivalent and echo isn't lunar but shares the lunar color
                    }
                    else
                    {
                        EquipmentCatalog.GetEquipmentDef((EquipmentIndex)i).colorIndex = ColorCatalog.ColorIndex.Equipment;
                        EquipmentCatalog.GetEquipmentDef((EquipmentIndex)i).canDrop = false;
                    }
                }
            }
            // The loop above also set AffixLunar to the Equipment colour, so this line gives it
            // the lunar colour back.
            Resources.Load<EquipmentDef>("equipmentdefs/AffixLunar").colorIndex = ColorCatalog.ColorIndex.LunarItem;
            // Unsubscribing after the first build keeps the temporary swaps from being applied
            // again on any later logbook build.
            On.RoR2.UI.LogBook.LogBookController.BuildStaticData -= LogbookEntryAdder;
        }
        // Builds the visual buffs and their hooks. Each block creates a BuffDef with
        // ScriptableObject.CreateInstance, gives it a copied or loaded icon, wraps it in a
        // CustomBuff and registers it with BuffAPI during Awake. It then hooks the game method
        // whose timing the buff mirrors. These buffs carry isDebuff false and define no effect.
        // Their hooks mostly grant and remove them only when NetworkServer.active is true.
        public void BuffColorChanger()
        {
            if (ChangeRepeatBuffColors.Value)
            {
                Resources.Load<BuffDef>("buffdefs/AffixHauntedRecipient").buffColor = new Color32(148, 215, 214, 255); //From Spectral Blue to Light Cyan
                // Copies the colour from the Slow60 buff instead of building a new one.
                Resources.Load<BuffDef>("buffdefs/SmallArmorBoost").buffColor = Resources.Load<BuffDef>("buffdefs/Slow60").buffColor; //From White to Light Blue
                Resources.Load<BuffDef>("buffdefs/WhipBoost").buffColor = new Color32(245, 158, 73, 255); //From Yellow to Orange
            }
#region Helfire Tincture but with a buff icon
            // Loaded unconditionally because the Helfire, player burn and enemy burn blocks all
            // read its icon sprite.
            BuffDef FireIcon = Resources.Load<BuffDef>("buffdefs/OnFire");
            if (HelfireDebuffConfig.Value)
            {
                // Shares the burn icon with a different colour. GetDotDef links it to the Helfire
                // damage-over-time definition at the first run start; until then it is only
                // registered.
                FakeHellFire = ScriptableObject.CreateInstance<BuffDef>();
                FakeHellFire.iconSprite = FireIcon.iconSprite;
                FakeHellFire.buffColor = new Color32(50, 188, 255, 255);
                FakeHellFire.name = "visual_HelFire";
                FakeHellFire.isDebuff = false;
                FakeHellFire.canStack = true;
                R2API.CustomBuff FakeHellFireBuff = new R2API.CustomBuff(FakeHellFire);
                BuffAPI.Add(FakeHellFireBuff);
            }
            // The field colour is the fallback, kept when a string other than "Disabled" fails to
            // parse.
            if (PlayerBurnColor.Value != "Disabled")
            {
                // Colour channels here run from 0 to 1; the enemy block below uses the same
                // fallback.
                Color FireColor = new Color(0.931f, 0.372f, 0.188f, 1);
                if (ColorUtility.TryParseHtmlString(PlayerBurnColor.Value, out Color ParsedColor)) FireColor = ParsedColor;
                // Writes into the game's own OnFire BuffDef, so every OnFire buff shows this
                // colour, not only burns caused by players.
                FireIcon.buffColor = FireColor;
            }
            // Unlike the player option, this leaves OnFire alone and makes a separate buff that
            // GetDotDef attaches to the PercentBurn damage-over-time at the first run start.
            if (EnemyPercentColor.Value != "Disabled")
            {
                Color FireColor = new Color(0.931f, 0.372f, 0.188f, 1);
                if (ColorUtility.TryParseHtmlString(EnemyPercentColor.Value, out Color ParsedColor)) FireColor = ParsedColor;
                FakePercentBurn = ScriptableObject.CreateInstance<BuffDef>();
                FakePercentBurn.iconSprite = FireIcon.iconSprite;
                FakePercentBurn.buffColor = FireColor;
                FakePercentBurn.name = "visual_EnemyBurn";
                FakePercentBurn.isDebuff = false;
                FakePercentBurn.canStack = true;
                R2API.CustomBuff FakePercentBurnBuff = new R2API.CustomBuff(FakePercentBurn);
                BuffAPI.Add(FakePercentBurnBuff);
            }
#endregion
#region Milky Chrysalis but with buff icons
            //Why have to use _ on the end? Because the game uses BugWings for jet boots and uses it as a variable name for codes
            if (BugWingsVisual.Value != "Disabled")
            {
                // The custom sprite is loaded even when MovespeedIcon is chosen; the branch below
                // only decides which sprite the buff gets.
                Texture2D MilkyChrysalisBmp2_ = new Texture2D(128, 128, TextureFormat.RGBA32, false);
                ImageConversion.LoadImage(MilkyChrysalisBmp2_, Properties.Resources.texBuffBeetleUp, false);
                MilkyChrysalisBmp2_.filterMode = FilterMode.Point;
                Sprite MilkyChrysalisSprite2_ = Sprite.Create(MilkyChrysalisBmp2_, rec128, half);
                BuffDef BugSpeed = Resources.Load<BuffDef>("buffdefs/BugWings");
                FakeBugWings = ScriptableObject.CreateInstance<BuffDef>();
                if (BugWingsVisual.Value == "MovespeedIcon")
                {
                    FakeBugWings.iconSprite = BugSpeed.iconSprite;
                }
                else
                {
                    FakeBugWings.iconSprite = MilkyChrysalisSprite2_;
                }
                FakeBugWings.buffColor = new Color32(218, 136, 251, 255);
                FakeBugWings.name = "visual_BugFlight";
                FakeBugWings.isDebuff = false;
                // Non-stacking, so repeated flights refresh one buff rather than piling up stacks.
                FakeBugWings.canStack = false;
                R2API.CustomBuff FakeBugWingsBuff = new R2API.CustomBuff(FakeBugWings);
                BuffAPI.Add(FakeBugWingsBuff);
                // When the jetpack starts, the host gives the owning body a timed buff lasting
                // self.duration, so the buff's timer matches the flight.
                On.RoR2.JetpackController.StartFlight += (orig, self) =>
                {
                    orig(self);
                    if (NetworkServer.active)
                    {
                        self.GetComponentInParent<CharacterBody>().AddTimedBuff(FakeBugWings, self.duration);
                    }
                };

                // On destroy the host clears the buff early. if (self) uses Unity's overloaded
                // boolean, so a controller that is already destroyed is skipped before
                // GetComponentInParent is called.
                On.RoR2.JetpackController.OnDestroy += (orig, self) =>
                {
                    orig(self);
                    if (NetworkServer.active)
                    {
                        if (self)
                        {
                            self.GetComponentInParent<CharacterBody>().ClearTimedBuffs(FakeBugWings);
                        }
                    }
                };


            }
            #endregion
            #region Shadow Clone but with a buff icon
            // Mirrors the shadow utility state of the LunarUtilityReplacement item with a timed,
            // non-stacking buff.
            if (StridesVisual.Value)
            {
                Texture2D ShadowIconBmp = new Texture2D(128, 128, TextureFormat.RGBA32, false);
                ImageConversion.LoadImage(ShadowIconBmp, Properties.Resources.texBuffLunarShellIcon, false);
                ShadowIconBmp.filterMode = FilterMode.Point;
                Sprite ShadowIcon = Sprite.Create(ShadowIconBmp, rec128, half);
                FakeStrides = ScriptableObject.CreateInstance<BuffDef>();
                FakeStrides.iconSprite = ShadowIcon;
                FakeStrides.buffColor = new Color32(189, 176, 255, 255);
                FakeStrides.name = "visual_ShadowIntangible";
                FakeStrides.isDebuff = false;
                FakeStrides.canStack = false;
                R2API.CustomBuff FakeStridesBuff = new R2API.CustomBuff(FakeStrides);
                BuffAPI.Add(FakeStridesBuff);
                On.EntityStates.GhostUtilitySkillState.OnEnter += (orig, self) =>
                {
                    orig(self);
                    if (NetworkServer.active)
                    {
                        // The duration is the state's baseDuration times the number of
                        // LunarUtilityReplacement items held. With two copies the buff lasts twice
                        // baseDuration.
                        var StridesDuration = EntityStates.GhostUtilitySkillState.baseDuration * self.outer.GetComponentInParent<CharacterBody>().inventory.GetItemCount(RoR2.RoR2Content.Items.LunarUtilityReplacement);
                        self.outer.GetComponentInParent<CharacterBody>().AddTimedBuff(FakeStrides, StridesDuration);
                    }
                };
                // Clearing on exit removes the buff when the state ends before the timer runs out.
                On.EntityStates.GhostUtilitySkillState.OnExit += (orig, self) =>
                {
                    orig(self);
                    if (NetworkServer.active)
                    {
                        self.outer.GetComponentInParent<CharacterBody>().ClearTimedBuffs(FakeStrides);
                    }
                };
            }
            #endregion
            #region Rose Buckle but with a buff icon

            // Shows a non-stacking buff while a body sprints with at least one SprintArmor item.
            if (RoseBuckleVisual.Value)
            {
                Texture2D RoseBuckleBmp = new Texture2D(128, 128, TextureFormat.DXT5, false);
                ImageConversion.LoadImage(RoseBuckleBmp, Properties.Resources.texBuffBodyArmor, false);
                RoseBuckleBmp.filterMode = FilterMode.Point;
                Sprite RoseBuckleSprite = Sprite.Create(RoseBuckleBmp, rec128, half);

                FakeRoseBuckle = ScriptableObject.CreateInstance<BuffDef>();
                FakeRoseBuckle.iconSprite = RoseBuckleSprite;
                FakeRoseBuckle.buffColor = new Color32(251, 199, 38, 255);
                FakeRoseBuckle.name = "visual_SprintArmor";
                FakeRoseBuckle.isDebuff = false;
                FakeRoseBuckle.canStack = false;
                R2API.CustomBuff FakeRoseBuckleBuff = new R2API.CustomBuff(FakeRoseBuckle);
                BuffAPI.Add(FakeRoseBuckleBuff);

                On.RoR2.CharacterBody.OnSprintStart += (orig, self) =>
                {
                    orig(self);
                    // The item count is checked on both start and stop, so a body without the item
                    // never gains or loses this buff.
                    if (self.inventory.GetItemCount(RoR2.RoR2Content.Items.SprintArmor) > 0)
                    {
                        if (NetworkServer.active)
                        {
                            // AddBuff and RemoveBuff are untimed, so the buff lasts from sprint
                            // start until sprint stop.
                            self.AddBuff(FakeRoseBuckle);
                        }
                    }
                };

                On.RoR2.CharacterBody.OnSprintStop += (orig, self) =>
                {
                    orig(self);
                    if (self.inventory.GetItemCount(RoR2.RoR2Content.Items.SprintArmor) > 0)
                    {
                        if (NetworkServer.active)
                        {
                            self.RemoveBuff(FakeRoseBuckle);
                        }
                    }
                };
            }
            #endregion
            #region Frozen but with a buff icon
            // Marks frozen bodies with a stacking buff whose count works as a countdown.
            if (FrozenVisual.Value)
            {
                Texture2D FrozenBmp = new Texture2D(128, 128, TextureFormat.DXT5, false);
                ImageConversion.LoadImage(FrozenBmp, Properties.Resources.texBuffBrokenCube, false);
                FrozenBmp.filterMode = FilterMode.Point;
                Sprite FrozenSprite = Sprite.Create(FrozenBmp, rec128, half);
                FakeFrozen = ScriptableObject.CreateInstance<BuffDef>();
                FakeFrozen.iconSprite = FrozenSprite;
                FakeFrozen.buffColor = new Color32(184, 216, 239, 255);
                FakeFrozen.name = "visual_Frozen";
                FakeFrozen.isDebuff = false;
                FakeFrozen.canStack = true;
                R2API.CustomBuff FakeFrozenBuff = new R2API.CustomBuff(FakeFrozen);
                BuffAPI.Add(FakeFrozenBuff);
                On.EntityStates.FrozenState.OnEnter += (orig, self) =>
                {
                    orig(self);
                    if (NetworkServer.active)
                    {
                        // Adds one timed stack per half second of freeze, with durations 0, 0.5, 1
                        // and so on up to freezeDuration, so the count drops by one every half
                        // second. A 2 second freeze gives five stacks with durations 0, 0.5, 1,
                        // 1.5 and 2.
                        for (float TempNum = 0; TempNum <= self.freezeDuration; TempNum = TempNum + 0.5f)
                        {
                            self.outer.GetComponentInParent<CharacterBody>().AddTimedBuff(FakeFrozen, TempNum);
                        }
                    }
                };
                On.EntityStates.FrozenState.OnExit += (orig, self) =>
                {
                    orig(self);
                    if (NetworkServer.active)
                    {
                        // Clearing on exit removes any stacks still counting down when the freeze
                        // ends early.
                        self.outer.GetComponentInParent<CharacterBody>().ClearTimedBuffs(FakeFrozen);
                    }
                };
            }
            #endregion
            #region Acrid Sleep tweaks (Intangible and Sleep Buff visual)
            // Unlike the other blocks, this edits the game's own Intangible BuffDef. Its new icon,
            // colour, name and stack rule therefore apply wherever Intangible is used, not only
            // during the spawn state below.
            if (SleepVisual.Value)
            {
                Texture2D SleepBmp = new Texture2D(128, 128, TextureFormat.DXT5, false);
                ImageConversion.LoadImage(SleepBmp, Properties.Resources.texBuffSleep, false);
                SleepBmp.filterMode = FilterMode.Point;
                Sprite SleepSprite = Sprite.Create(SleepBmp, rec128, half);
                BuffDef Intangible = Resources.Load<BuffDef>("buffdefs/Intangible");
                Intangible.iconSprite = SleepSprite;
                Intangible.buffColor = new Color32(240, 226, 239, 255);
                Intangible.name = "IntangibleSleep";
                Intangible.isDebuff = false;
                Intangible.canStack = false;

                // Acrid's spawn state grants Intangible while it runs. The log line is written on
                // every peer, before the server check.
                On.EntityStates.Croco.Spawn.OnEnter += (orig, self) =>
                {
                    orig(self);
                    Debug.Log("Poison Doggo is sleep");
                    if (NetworkServer.active)
                    {
                        self.outer.GetComponentInParent<CharacterBody>().AddBuff(Intangible);
                    }
                };
                // Exit removes one Intangible stack, matching the single AddBuff on enter.
                On.EntityStates.Croco.Spawn.OnExit += (orig, self) =>
                {
                    orig(self);
                    if (NetworkServer.active)
                    {
                        self.outer.GetComponentInParent<CharacterBody>().RemoveBuff(Intangible);
                    }
                };
            }
            #endregion
            #region Headstompers but with two buff icons
            // Two buffs: a non-stacking ready icon and a stacking cooldown icon that
            // StupidHeadStomper counts down.
            if (HeadstomperVisual.Value)
            {
                Texture2D HeadstompOnBmp = new Texture2D(128, 128, TextureFormat.RGBA32, false);
                ImageConversion.LoadImage(HeadstompOnBmp, Properties.Resources.texBuffHeadStompOn, false);
                HeadstompOnBmp.filterMode = FilterMode.Point;
                Sprite HeadstompOnSprite = Sprite.Create(HeadstompOnBmp, rec128, half);
                Texture2D HeadstompOffBmp = new Texture2D(128, 128, TextureFormat.RGBA32, false);
                ImageConversion.LoadImage(HeadstompOffBmp, Properties.Resources.texBuffHeadStompOff, false);
                HeadstompOffBmp.filterMode = FilterMode.Point;
                Sprite HeadstompOffSprite = Sprite.Create(HeadstompOffBmp, rec128, half);
                FakeHeadstompOn = ScriptableObject.CreateInstance<BuffDef>();
                FakeHeadstompOn.iconSprite = HeadstompOnSprite;
                FakeHeadstompOn.buffColor = new Color32(255, 250, 250, 255);
                FakeHeadstompOn.name = "visual_HeadstomperReady";
                FakeHeadstompOn.isDebuff = false;
                FakeHeadstompOn.canStack = false;
                R2API.CustomBuff FakeHeadstompOnBuff = new R2API.CustomBuff(FakeHeadstompOn);
                BuffAPI.Add(FakeHeadstompOnBuff);

                FakeHeadstompOff = ScriptableObject.CreateInstance<BuffDef>();
                FakeHeadstompOff.iconSprite = HeadstompOffSprite;
                FakeHeadstompOff.buffColor = new Color32(250, 250, 255, 255);
                FakeHeadstompOff.name = "visual_HeadstomperCooldown";
                FakeHeadstompOff.isDebuff = false;
                FakeHeadstompOff.canStack = true;
                R2API.CustomBuff FakeHeadstompOffBuff = new R2API.CustomBuff(FakeHeadstompOff);
                BuffAPI.Add(FakeHeadstompOffBuff);

                // A named handler rather than a lambda; the per-state work lives in
                // StupidHeadStomper.
                On.EntityStates.Headstompers.BaseHeadstompersState.OnEnter += StupidHeadStomper;
                // When the headstomper item behaviour is disabled, the host drops one ready stack.
                // The body null check skips a behaviour whose body is already gone.
                On.RoR2.CharacterBody.HeadstomperItemBehavior.OnDisable += (orig, self) =>
                {
                    orig(self);
                    if (NetworkServer.active)
                    {
                        if (self.body != null)
                        {
                            self.body.RemoveBuff(FakeHeadstompOn);
                        }
                    }
                };
            }
            #endregion
            #region Hopoo Feathers but with a visual buff
            // Keeps one stack per Feather item: the count is resynced on each landing and drops by
            // one for each mid-air jump beyond the body's base jumps.
            if (FeatherVisual.Value)
            {


                Texture2D FeatherBmp = new Texture2D(128, 128, TextureFormat.DXT5, false);
                ImageConversion.LoadImage(FeatherBmp, Properties.Resources.texBuffFeather, false);
                FeatherBmp.filterMode = FilterMode.Point;
                Sprite FeatherSprite = Sprite.Create(FeatherBmp, rec128, half);
                FakeFeather = ScriptableObject.CreateInstance<BuffDef>();
                FakeFeather.iconSprite = FeatherSprite;
                FakeFeather.buffColor = new Color32(99, 192, 255, 255);
                FakeFeather.name = "visual_BonusJump";
                FakeFeather.isDebuff = false;
                FakeFeather.canStack = true;
                R2API.CustomBuff FakeFeatherBuff = new R2API.CustomBuff(FakeFeather);
                BuffAPI.Add(FakeFeatherBuff);

                On.RoR2.CharacterMotor.OnLanded += (orig, self) =>
                {
                    orig(self);
                    if (NetworkServer.active)
                    {
                        // OnLanded fires for any CharacterMotor; a motor whose object has no
                        // CharacterBody is skipped.
                        CharacterBody body = self.gameObject.GetComponent<CharacterBody>();
                        if (body == null)
                        { return; }
                        // Tops the stacks up to the Feather count. With one stack and three
                        // Feathers, i takes the values 1 and 2, adding two stacks for a total of
                        // three.
                        for (int i = body.GetBuffCount(FakeFeather); i < body.inventory.GetItemCount(RoR2.RoR2Content.Items.Feather); i++)
                        {
                            body.AddBuff(FakeFeather);
                        }
                        // Trims any excess, for example after Feathers are lost. With four stacks
                        // and two Feathers, i takes the values 4 and 3, removing two stacks.
                        if (body.GetBuffCount(FakeFeather) > body.inventory.GetItemCount(RoR2.RoR2Content.Items.Feather))
                        {
                            for (int i = body.GetBuffCount(FakeFeather); i > body.inventory.GetItemCount(RoR2.RoR2Content.Items.Feather); i--)
                            {
                                body.RemoveBuff(FakeFeather);
                            }
                        }
                    }

                };
                // orig applies the jump first; the stack change below only mirrors it.
                On.EntityStates.GenericCharacterMain.ApplyJumpVelocity += (orig, characterMotor, characterBody, horizontalBonus, verticalBonus, vault) =>
                {
                    orig(characterMotor, characterBody, horizontalBonus, verticalBonus, vault);
                    if (NetworkServer.active)
                    {
                        // Removes a stack only for jumps past the body's base count. With
                        // baseJumpCount 1, a jump made at jumpCount 0 gives 1 > 1, which is false,
                        // so the stacks stay; at jumpCount 1 it gives 2 > 1 and one stack goes.
                        if (characterMotor.jumpCount + 1 > characterBody.baseJumpCount)
                        {
                            characterBody.RemoveBuff(FakeFeather);
                        }
                    }
                };
            }
            #endregion
            #region Shield Regen Delay but with a buff icon
            // Shows the delay before shields regenerate, reusing the medkit delay icon in a new
            // colour.
            if (ShieldRegenVisual.Value != "Off")
            {
                BuffDef MedkitBuff = Resources.Load<BuffDef>("buffdefs/MedkitHeal");
                FakeShieldDelay = ScriptableObject.CreateInstance<BuffDef>();
                FakeShieldDelay.iconSprite = MedkitBuff.iconSprite;
                FakeShieldDelay.buffColor = new Color32(66, 100, 220, 255);
                FakeShieldDelay.name = "visual_ShieldDelay";
                FakeShieldDelay.isDebuff = false;
                if (ShieldRegenVisual.Value == "Single")
                {
                    FakeShieldDelay.canStack = false;
                    // Single mode: each hit-time update clears the previous stack and, if the body
                    // has any shield capacity, starts a fresh 7 second stack. The timer therefore
                    // restarts on every hit.
                    On.RoR2.HealthComponent.UpdateLastHitTime += (orig, self, damageValue, damagePosition, damageIsSilent, attacker) =>
                    {
                        orig(self, damageValue, damagePosition, damageIsSilent, attacker);
                        if (NetworkServer.active)
                        {
                            self.body.ClearTimedBuffs(FakeShieldDelay);
                            if (self.fullShield > 0f)
                            {
                                self.body.AddTimedBuff(FakeShieldDelay, 7f);
                            }
                        }
                    };
                }
                if (ShieldRegenVisual.Value == "Stacked")
                {
                    FakeShieldDelay.canStack = true;
                    // Stacked mode acts only when the body has shield capacity; it resets the
                    // stacks and adds seven of them.
                    On.RoR2.HealthComponent.UpdateLastHitTime += (orig, self, damageValue, damagePosition, damageIsSilent, attacker) =>
                    {
                        orig(self, damageValue, damagePosition, damageIsSilent, attacker);
                        if (NetworkServer.active)
                        {
                            if (self.fullShield > 0f)
                            {
                                self.body.ClearTimedBuffs(FakeShieldDelay);
                                // Durations 1 to 7 seconds make the count drop by one each second,
                                // from seven stacks right after a hit to none seven seconds later.
                                for (int i = 1; i <= 7; i++)
                                {
                                    self.body.AddTimedBuff(FakeShieldDelay, i);
                                }
                            }
                        }
                    };
                }
                // Registered after the mode branches have set canStack. For a mode string that
                // matches neither branch, canStack keeps the BuffDef default.
                R2API.CustomBuff FakeShieldDelayBuff = new R2API.CustomBuff(FakeShieldDelay);
                BuffAPI.Add(FakeShieldDelayBuff);
            }
            #endregion
            #region Volcanic Egg but with a buff icon
            // Mirrors a fireball ride with a timed buff for its passenger.
            if (EggVisual.Value)
            {
                Texture2D EggBmp = new Texture2D(128, 128, TextureFormat.DXT5, false);
                ImageConversion.LoadImage(EggBmp, Properties.Resources.texBuffEgg, false);
                EggBmp.filterMode = FilterMode.Point;
                Sprite EggSprite = Sprite.Create(EggBmp, rec128, half);
                FakeEgg = ScriptableObject.CreateInstance<BuffDef>();
                FakeEgg.iconSprite = EggSprite;
                FakeEgg.buffColor = new Color32(255, 157, 174, 255);
                FakeEgg.name = "visual_VolcanoEgg";
                FakeEgg.isDebuff = false;
                FakeEgg.canStack = false;
                CustomBuff FakeEggBuff = new R2API.CustomBuff(FakeEgg);
                BuffAPI.Add(FakeEggBuff);
                On.RoR2.FireballVehicle.OnPassengerEnter += (orig, self, passenger) =>
                {
                    orig(self, passenger);
                    if (NetworkServer.active)
                    {
                        // The buff lasts the vehicle's duration; passenger.GetComponent expects
                        // the passenger object to carry a CharacterBody.
                        passenger.GetComponent<CharacterBody>().AddTimedBuff(FakeEgg, self.duration);
                    }

                };
                On.RoR2.FireballVehicle.OnPassengerExit += (orig, self, passenger) =>
                {
                    orig(self, passenger);
                    if (NetworkServer.active)
                    {
                        // Clearing on exit drops the buff when the ride ends before its timer
                        // does.
                        passenger.GetComponent<CharacterBody>().ClearTimedBuffs(FakeEgg);
                    }
                };
            }
            #endregion
            #region Helfire Tincture but with a visual buff
            // Shows how long the Helfire effect granted by the item lasts.
            if (TinctureVisual.Value)
            {
                Texture2D TinctureBuffIconBMP = new Texture2D(128, 128, TextureFormat.DXT5, false);
                ImageConversion.LoadImage(TinctureBuffIconBMP, Properties.Resources.texBuffTincture, false);
                TinctureBuffIconBMP.filterMode = FilterMode.Point;
                Sprite TinctureBuffIcon = Sprite.Create(TinctureBuffIconBMP, rec128, half);
                FakeHellFireDuration = ScriptableObject.CreateInstance<BuffDef>();
                FakeHellFireDuration.iconSprite = TinctureBuffIcon;
                FakeHellFireDuration.buffColor = new Color32(115, 182, 165, 255);
                FakeHellFireDuration.name = "visual_TinctureIgnition";
                FakeHellFireDuration.isDebuff = false;
                FakeHellFireDuration.canStack = false;
                R2API.CustomBuff FakeHellFireDurationBuff = new R2API.CustomBuff(FakeHellFireDuration);
                BuffAPI.Add(FakeHellFireDurationBuff);
                // Mirrors each Helfire duration grant with a timed buff of the same length, added
                // after orig has applied the grant.
                On.RoR2.CharacterBody.AddHelfireDuration += (orig, self, duration) =>
                {
                    orig(self, duration);
                    if (NetworkServer.active)
                    {
                        self.AddTimedBuff(FakeHellFireDuration, duration);
                    }
                };
            }
            #endregion
            #region Frost Relic but with a Buff Icon
            // Shows one stack per live icicle of the frost relic aura, capped by the item count.
            if (FrostRelicVisual.Value)
            {
                Texture2D FrostRelicIconBMP = new Texture2D(128, 128, TextureFormat.DXT5, false);
                ImageConversion.LoadImage(FrostRelicIconBMP, Properties.Resources.texBuffFrostRelic, false);
                FrostRelicIconBMP.filterMode = FilterMode.Point;
                Sprite FakeFrostRelicIcon = Sprite.Create(FrostRelicIconBMP, rec128, half);
                FakeFrostRelic = ScriptableObject.CreateInstance<BuffDef>();
                FakeFrostRelic.iconSprite = FakeFrostRelicIcon;
                FakeFrostRelic.buffColor = new Color32(202, 229, 255, 255);
                FakeFrostRelic.name = "visual_FrostRelicGrowth";
                FakeFrostRelic.isDebuff = false;
                FakeFrostRelic.canStack = true;
                R2API.CustomBuff FakeFrostRelicBuff = new R2API.CustomBuff(FakeFrostRelic);
                BuffAPI.Add(FakeFrostRelicBuff);
                On.RoR2.IcicleAuraController.OnOwnerKillOther += (orig, self) =>
                {
                    orig(self);
                    if (NetworkServer.active)
                    {
                        // Rebuilt on every kill by the owner. The old stacks are cleared, and one
                        // timed stack per icicle is added with that icicle's remaining lifetime,
                        // so the count falls as icicles expire.
                        CharacterBody body = self.owner.GetComponent<CharacterBody>();
                        body.ClearTimedBuffs(FakeFrostRelic);
                        // icicleLifetimes is a private field of IcicleAuraController, read by
                        // reflection through R2API's GetFieldValue; the call depends on that field
                        // keeping its name and type.
                        List<float> icicleLifetimes = self.GetFieldValue<List<float>>("icicleLifetimes");
                        // Walks the lifetimes from the last element to the first.
                        for (int i = icicleLifetimes.Count - 1; i > -1; i--)
                        {
                            body.AddTimedBuff(FakeFrostRelic, icicleLifetimes[i]);
                            // Stops once the stacks reach six per Icicle item. With one Icicle and
                            // eight lifetimes, the loop adds stacks for the last six entries and
                            // then breaks. With no Icicle items the cap is zero, so it breaks
                            // right after the first add.
                            if (body.GetBuffCount(FakeFrostRelic) >= body.inventory.GetItemCount(RoR2.RoR2Content.Items.Icicle) * 6)
                            {
                                break;
                            }
                        }
                    }
                };
            }
            #endregion
        }

        // Creates a tierless, world-unique ItemDef for consumed keys and registers it through
        // ItemAPI with no display rules. The pickup, description and lore tokens are borrowed from
        // ExtraLifeConsumed and the pickup model from TreasureCache. A hook then hands the item
        // out whenever a purchase paid with TreasureCacheItem begins.
        public void CreateUsedKey()
        {
            ItemDef RustyDef = Resources.Load<ItemDef>("itemdefs/ExtraLifeConsumed");
            Texture2D UsedKeyTex = new Texture2D(128, 128, TextureFormat.DXT5, false);
            ImageConversion.LoadImage(UsedKeyTex, Properties.Resources.texItemUsedKey, false);
            UsedKeyTex.filterMode = FilterMode.Point;
            Sprite UsedKeySprite = Sprite.Create(UsedKeyTex, rec128, half);
            ItemDef UsedRustedKey = ScriptableObject.CreateInstance<ItemDef>();
            // Only the name key is new text, registered in five languages; the other tokens come
            // from ExtraLifeConsumed.
            LanguageAPI.Add("ITEM_TREASURECACHECONSUMED_NAME", "Rusted Key (Consumed)", "en");
            LanguageAPI.Add("ITEM_TREASURECACHECONSUMED_NAME", "Verrosteter Schlüssel (Verbraucht)", "de");
            LanguageAPI.Add("ITEM_TREASURECACHECONSUMED_NAME", "Clé rouillée (utilisé)", "FR");
            LanguageAPI.Add("ITEM_TREASURECACHECONSUMED_NAME", "Chiave arrugginita (Consumato)", "IT");
            LanguageAPI.Add("ITEM_TREASURECACHECONSUMED_NAME", "Llave oxidada (consumido)", "es-419");
            UsedRustedKey.name = "TreasureCacheConsumed";
            UsedRustedKey.tier = ItemTier.NoTier;
            UsedRustedKey.pickupModelPrefab = Resources.Load<ItemDef>("itemdefs/TreasureCache").pickupModelPrefab;
            UsedRustedKey.pickupIconSprite = UsedKeySprite;
            UsedRustedKey.nameToken = "ITEM_TREASURECACHECONSUMED_NAME";
            UsedRustedKey.pickupToken = RustyDef.pickupToken;
            UsedRustedKey.descriptionToken = RustyDef.descriptionToken;
            UsedRustedKey.loreToken = RustyDef.loreToken;
            UsedRustedKey.hidden = false;
            UsedRustedKey.canRemove = false;
            // WorldUnique is the only tag on the new item.
            UsedRustedKey.tags = new ItemTag[]
            {
                ItemTag.WorldUnique,
            };
            // An empty ItemDisplayRule array gives the item no model on characters.
            var myItem = new R2API.CustomItem(UsedRustedKey, new ItemDisplayRule[]
            {
                //None so nothing appears
            });
            ItemAPI.Add(myItem);

            // The check runs after orig has handled the purchase. Only on the server does the
            // activator then receive consumed keys equal to self.cost, one for a cost of 1.
            On.RoR2.PurchaseInteraction.OnInteractionBegin += (orig, self, activator) =>
            {
                orig(self, activator);
                if (self.costType == CostTypeIndex.TreasureCacheItem)
                {
                    if (NetworkServer.active)
                    {
                        activator.GetComponent<CharacterBody>().inventory.GiveItem(UsedRustedKey, self.cost);
                    }
                }

            };

        }

        // Installs the speed changes. The printer and scrapper hooks replace the item-taken orb
        // effect, and for printers they make the machine available again right after the droplet.
        // A Stage.Start hook rewrites state timings by reflection on every stage. Six shrine hooks
        // overwrite the refresh timer after every use with the configured delay.
        public void Faster()
        {
            if (FasterPrinter.Value)
            {
                // Replaces PurchaseInteraction.CreateItemTakenOrb entirely: orig is never called.
                // The server spawns the orb effect itself, with genericFloat set to 0.75 and the
                // target object attached, and on a client the call only logs a warning.
                On.RoR2.PurchaseInteraction.CreateItemTakenOrb += (orig, effectOrigin, targetObject, itemIndex) =>
                {
                    if (!NetworkServer.active)
                    {
                        Debug.LogWarning("[Server] function 'System.Void RoR2.PurchaseInteraction::CreateItemTakenOrb(UnityEngine.Vector3,UnityEngine.GameObject,RoR2.ItemIndex)' called on client");
                    }
                    else
                    {
                        GameObject ItemPrefab = Resources.Load<GameObject>("Prefabs/Effects/OrbEffects/ItemTakenOrbEffect");
                        // genericUInt carries the item index plus one, so item index 0 is sent as
                        // 1.
                        EffectData effectData = new EffectData
                        {
                            origin = effectOrigin,
                            genericFloat = 0.75f,
                            genericUInt = (uint)itemIndex + 1U
                        };
                        effectData.SetNetworkedObjectReference(targetObject);
                        // The third argument asks EffectManager to transmit the effect so clients
                        // also see it.
                        EffectManager.SpawnEffect(ItemPrefab, effectData, true);
                    }
                };
                // Turns off the DelayedEvent on all four printer prefabs; the DropDroplet hook
                // below makes the printer available again as soon as it drops its item.
                Resources.Load<GameObject>("Prefabs/networkedobjects/chest/Duplicator").GetComponent<DelayedEvent>().enabled = false;
                Resources.Load<GameObject>("Prefabs/networkedobjects/chest/DuplicatorLarge").GetComponent<DelayedEvent>().enabled = false;
                Resources.Load<GameObject>("Prefabs/networkedobjects/chest/DuplicatorMilitary").GetComponent<DelayedEvent>().enabled = false;
                Resources.Load<GameObject>("Prefabs/networkedobjects/chest/DuplicatorWild").GetComponent<DelayedEvent>().enabled = false;

                On.EntityStates.Duplicator.Duplicating.DropDroplet += (orig, self) =>
                {
                    orig(self);
                    if (NetworkServer.active)
                    {
                        // Networkavailable is the network-synced setter, so clients see the
                        // printer become usable straight away.
                        self.outer.GetComponent<PurchaseInteraction>().Networkavailable = true;
                    }
                };
            }
            if (FasterScrapper.Value)
            {
                // The same orb replacement for scrappers, again without calling orig.
                On.RoR2.ScrapperController.CreateItemTakenOrb += (orig, effectOrigin, targetObject, itemIndex) =>
                {
                    if (!NetworkServer.active)
                    {
                        Debug.LogWarning("[Server] function 'System.Void RoR2.ScrapperController::CreateItemTakenOrb(UnityEngine.Vector3,UnityEngine.GameObject,RoR2.ItemIndex)' called on client");
                    }
                    else
                    {
                        GameObject ItemPrefab = Resources.Load<GameObject>("Prefabs/Effects/OrbEffects/ItemTakenOrbEffect");
                        EffectData effectData = new EffectData
                        {
                            origin = effectOrigin,
                            genericFloat = 0.75f,
                            genericUInt = (uint)itemIndex + 1U
                        };
                        effectData.SetNetworkedObjectReference(targetObject);
                        EffectManager.SpawnEffect(ItemPrefab, effectData, true);
                    }
                };
            }
            // On every stage start, the server writes shorter timings into static fields of the
            // printer and scrapper states through R2API's reflection helper. Because the fields
            // are static, one write covers every printer or scrapper that enters those states
            // afterwards.
            On.RoR2.Stage.Start += (orig, self) =>
            {
                orig(self);
                if (NetworkServer.active)
                {
                    if (FasterPrinter.Value)
                    {
                        // Field names say 0.6 seconds of initial delay and 1.25 seconds from start
                        // to droplet.
                        typeof(EntityStates.Duplicator.Duplicating).SetFieldValue("initialDelayDuration", 0.6f);
                        typeof(EntityStates.Duplicator.Duplicating).SetFieldValue("timeBetweenStartAndDropDroplet", 1.25f);
                    }
                    if (FasterScrapper.Value)
                    {
                        // Waiting, scrapping and the return to idle take 0.75, 0.6 and 0.3
                        // seconds.
                        typeof(EntityStates.Scrapper.WaitToBeginScrapping).SetFieldValue("duration", 0.75f);
                        typeof(EntityStates.Scrapper.Scrapping).SetFieldValue("duration", 0.6f);
                        typeof(EntityStates.Scrapper.ScrappingToIdle).SetFieldValue("duration", 0.3f);
                    }
                }
            };
            // Copied once so that the six hooks below share one value; changes to the config entry
            // after Awake are not seen.
            float temprefresh = FasterShrines.Value;
            // Six identical hooks, one per shrine behaviour. After orig has handled a use, the
            // server overwrites the private refreshTimer with temprefresh, 1 second by default,
            // through R2API's reflection helper.
            On.RoR2.ShrineBloodBehavior.AddShrineStack += (orig, self, activator) =>
            {
                orig(self, activator);
                if (NetworkServer.active)
                {
                    self.SetFieldValue("refreshTimer", temprefresh);
                }
            };
            On.RoR2.ShrineBossBehavior.AddShrineStack += (orig, self, activator) =>
            {
                orig(self, activator);
                if (NetworkServer.active)
                {
                    self.SetFieldValue("refreshTimer", temprefresh);
                }
            };
            On.RoR2.ShrineChanceBehavior.AddShrineStack += (orig, self, activator) =>
            {
                orig(self, activator);
                if (NetworkServer.active)
                {
                    self.SetFieldValue("refreshTimer", temprefresh);
                }
            };
            On.RoR2.ShrineCombatBehavior.AddShrineStack += (orig, self, activator) =>
            {
                orig(self, activator);
                if (NetworkServer.active)
                {
                    self.SetFieldValue("refreshTimer", temprefresh);
                }
            };
            On.RoR2.ShrineHealingBehavior.AddShrineStack += (orig, self, activator) =>
            {
                orig(self, activator);
                if (NetworkServer.active)
                {
                    self.SetFieldValue("refreshTimer", temprefresh);
                }
            };
            On.RoR2.ShrineRestackBehavior.AddShrineStack += (orig, self, activator) =>
            {
                orig(self, activator);
                if (NetworkServer.active)
                {
                    self.SetFieldValue("refreshTimer", temprefresh);
                }
            };
        }

        #region Buffvisual
        // Updates the headstomper buffs when a headstomper state is entered. It tells states apart
        // by comparing self.ToString() with full type names, which works only while those states
        // return their type name. Idle makes sure one ready stack exists and clears the cooldown
        // stacks; Cooldown removes every ready stack and adds a countdown.
        public static void StupidHeadStomper(On.EntityStates.Headstompers.BaseHeadstompersState.orig_OnEnter orig, EntityStates.Headstompers.BaseHeadstompersState self)
        {
            orig(self);
            if (NetworkServer.active)
            {
                CharacterBody characterBody = self.outer.GetComponentInParent<CharacterBody>();
                if (self.ToString().Equals("EntityStates.Headstompers.HeadstompersIdle"))
                {
                    // Adds only while no stack exists, so entering Idle again never adds a second
                    // ready stack.
                    while (characterBody.GetBuffCount(FakeHeadstompOn) == 0)
                    {
                        characterBody.AddBuff(FakeHeadstompOn);
                    }
                    characterBody.ClearTimedBuffs(FakeHeadstompOff);
                }
                if (self.ToString().Equals("EntityStates.Headstompers.HeadstompersCooldown"))
                {
                    // Removes ready stacks one at a time until none are left.
                    while (characterBody.GetBuffCount(FakeHeadstompOn) != 0)
                    {
                        characterBody.RemoveBuff(FakeHeadstompOn);
                    }
                    // Cooldown stacks start at 10 seconds divided by the FallBoots count and lose
                    // one second each step while above zero. With two items the durations are 5,
                    // 4, 3, 2 and 1, five stacks. With three they are 3.33, 2.33, 1.33 and 0.33,
                    // four stacks, the last expiring after a third of a second.
                    for (float TempNum = 10f / characterBody.inventory.GetItemCount(RoR2.RoR2Content.Items.FallBoots); 0f < TempNum; TempNum -= 1)

                    {
                        characterBody.AddTimedBuff(FakeHeadstompOff, TempNum);
                    }
                }
            }
        }
        #endregion

        //The Game doesn't like Changing equipment colors AFTER the game loads, so it is done on the first run start.
        public static void StupidColorChanger(On.RoR2.Run.orig_Start orig, Run self)
        {
            // Runs after orig, so the run has started before anything is recoloured. The first
            // pass unsubscribes at once and sets ChangedColors, and its catalog writes then hold
            // for the rest of the session.
            orig(self);
            Debug.Log("Changing Colors");
            if (!ChangedColors)
            {
                On.RoR2.Run.Start -= StupidColorChanger;
                ChangedColors = true;
                // Fallback colours come from the colour catalog; each parse line below replaces
                // one only when its config string is valid.
                Color ColorBlueEquip = ColorCatalog.GetColor(ColorCatalog.ColorIndex.LunarItem);
                Color ColorYellowEquip = ColorCatalog.GetColor(ColorCatalog.ColorIndex.Equipment);
                Color ColorBlueYellowEquip = ColorCatalog.GetColor(ColorCatalog.ColorIndex.Equipment);
                Color ColorLunarCoin = ColorCatalog.GetColor(ColorCatalog.ColorIndex.LunarItem);
                // Droplet prefabs taken from the LunarDagger and Knurl item pickups, then assigned
                // to equipment pickups below depending on their kind.
                GameObject LunarDropletCache = PickupCatalog.GetPickupDef(PickupCatalog.FindPickupIndex("ItemIndex.LunarDagger")).dropletDisplayPrefab;
                GameObject YellowDropletCache = PickupCatalog.GetPickupDef(PickupCatalog.FindPickupIndex("ItemIndex.Knurl")).dropletDisplayPrefab;
                // A config string that fails to parse (it needs a leading '#') keeps the fallback
                // colour set above.
                if (ColorUtility.TryParseHtmlString(FakeBlueEquipColor.Value, out Color ParsedBlueEquip)) ColorBlueEquip = ParsedBlueEquip;
                if (ColorUtility.TryParseHtmlString(FakeYellowEquipColor.Value, out Color ParsedYellowEquip)) ColorYellowEquip = ParsedYellowEquip;
                if (ColorUtility.TryParseHtmlString(FakeBlueYellowEquipColor.Value, out Color ParsedBlueYellowEquip)) ColorBlueYellowEquip = ParsedBlueYellowEquip;
                if (ColorUtility.TryParseHtmlString(FakeLunarCoinColor.Value, out Color ParsedLunarCoin)) ColorLunarCoin = ParsedLunarCoin;
                // The lunar coin pickup's baseColor becomes the configured coin colour.
                PickupCatalog.GetPickupDef(PickupCatalog.FindPickupIndex("LunarCoin.Coin0")).baseColor = ColorLunarCoin; //Changing the Lunar Coin Cost Color
                int num = EquipmentCatalog.equipmentCount;
                for (int k = 0; k < num; k++)
                {
                    string AssetName = EquipmentCatalog.GetEquipmentDef((EquipmentIndex)k).name;
                    // The pickup lookup key is the equipment name with an EquipmentIndex. prefix.
                    string itemname = "EquipmentIndex." + AssetName;
                    // Equipment already flagged as boss gets the yellow droplet when
                    // ChangeDropletColor is on.
                    if (EquipmentCatalog.GetEquipmentDef((EquipmentIndex)k).isBoss)
                    {
                        if (ChangeDropletColor.Value)
                        {
                            PickupCatalog.GetPickupDef(PickupCatalog.FindPickupIndex(itemname)).dropletDisplayPrefab = YellowDropletCache;
                        }
                    }
                    // Unlike the logbook code, this branch does not skip Gold, Echo or Yellow
                    // names; every name containing Affix enters it.
                    if (AssetName.Contains("Affix"))
                    {
                        if (YellowEliteEquip.Value) //Yellowish Color for Affix
                        {
                            EquipmentCatalog.GetEquipmentDef((EquipmentIndex)k).colorIndex = ColorCatalog.ColorIndex.BossItem;
                            PickupCatalog.GetPickupDef(PickupCatalog.FindPickupIndex(itemname)).isBoss = true;
                            if (ChangeDropletColor.Value)
                            {
                                PickupCatalog.GetPickupDef(PickupCatalog.FindPickupIndex(itemname)).dropletDisplayPrefab = YellowDropletCache;
                            }
                        }
                        // Lunar affixes get the mixed lunar-elite colour as both base and dark
                        // colour. Their colour index and droplet depend on whether both yellow
                        // options are on.
                        if (EquipmentCatalog.GetEquipmentDef((EquipmentIndex)k).isLunar)//Blue for Lunar
                        {
                            if (LunarYellowEliteEquipTexture.Value && YellowEliteEquip.Value)//Yellowish Color for Perfected Lunar Elite
                            {
                                EquipmentCatalog.GetEquipmentDef((EquipmentIndex)k).isBoss = true;
                                EquipmentCatalog.GetEquipmentDef((EquipmentIndex)k).colorIndex = ColorCatalog.ColorIndex.BossItem; //Yellowish
                                if (ChangeDropletColor.Value)
                                {
                                    PickupCatalog.GetPickupDef(PickupCatalog.FindPickupIndex(itemname)).dropletDisplayPrefab = YellowDropletCache;
                                }
                            }
                            else
                            {
                                EquipmentCatalog.GetEquipmentDef((EquipmentIndex)k).colorIndex = ColorCatalog.ColorIndex.LunarItem; //Blue for the rest of the lunar elites
                                if (ChangeDropletColor.Value)
                                {
                                    PickupCatalog.GetPickupDef(PickupCatalog.FindPickupIndex(itemname)).dropletDisplayPrefab = LunarDropletCache;
                                }
                            }
                            PickupCatalog.GetPickupDef(PickupCatalog.FindPickupIndex(itemname)).baseColor = ColorBlueYellowEquip;
                            PickupCatalog.GetPickupDef(PickupCatalog.FindPickupIndex(itemname)).darkColor = ColorBlueYellowEquip;

                        }
                        else
                        {
                            // Non-lunar affixes are flagged as boss equipment and use the elite
                            // colour whether or not YellowEliteEquip is on. That option only adds
                            // the boss colour index, the pickup flag and the droplet above.
                            EquipmentCatalog.GetEquipmentDef((EquipmentIndex)k).isBoss = true;
                            PickupCatalog.GetPickupDef(PickupCatalog.FindPickupIndex(itemname)).baseColor = ColorYellowEquip;
                            PickupCatalog.GetPickupDef(PickupCatalog.FindPickupIndex(itemname)).darkColor = ColorYellowEquip;
                        }

                    }
                    else if (EquipmentCatalog.GetEquipmentDef((EquipmentIndex)k).isLunar)
                    {
                        // Plain lunar equipment: the pickup is flagged lunar and recoloured, and
                        // gets the lunar droplet when ChangeDropletColor is on.
                        PickupCatalog.GetPickupDef(PickupCatalog.FindPickupIndex(itemname)).isLunar = true;
                        PickupCatalog.GetPickupDef(PickupCatalog.FindPickupIndex(itemname)).baseColor = ColorBlueEquip;
                        PickupCatalog.GetPickupDef(PickupCatalog.FindPickupIndex(itemname)).darkColor = ColorBlueEquip;
                        if (ChangeDropletColor.Value)
                        {
                            PickupCatalog.GetPickupDef(PickupCatalog.FindPickupIndex(itemname)).dropletDisplayPrefab = LunarDropletCache;
                        }

                    }

                }
            }
        }
        // Replaces the icons of the five elite aspects with embedded images, and the lunar one too
        // when LunarYellowEliteEquipTexture is on. Each texture is created at 256 by 256, and each
        // sprite uses rec128, the 128 by 128 rect at the texture origin.
        public static void YellowIconAdder()
        {
            Texture2D BlueIconBmp2 = new Texture2D(256, 256, TextureFormat.RGBA32, false);
            Texture2D RedIconBmp2 = new Texture2D(256, 256, TextureFormat.RGBA32, false);
            Texture2D WhiteIconBmp2 = new Texture2D(256, 256, TextureFormat.RGBA32, false);
            Texture2D PoisonIconBmp2 = new Texture2D(256, 256, TextureFormat.RGBA32, false);
            Texture2D HauntedIconBmp2 = new Texture2D(256, 256, TextureFormat.RGBA32, false);
            Texture2D LunarIconBmp2 = new Texture2D(256, 256, TextureFormat.RGBA32, false);
            ImageConversion.LoadImage(BlueIconBmp2, Properties.Resources.texAffixBlueIcon, false);
            ImageConversion.LoadImage(RedIconBmp2, Properties.Resources.texAffixRedIcon, false);
            ImageConversion.LoadImage(WhiteIconBmp2, Properties.Resources.texAffixWhiteIcon, false);
            ImageConversion.LoadImage(PoisonIconBmp2, Properties.Resources.texAffixPoisonIcon, false);
            ImageConversion.LoadImage(HauntedIconBmp2, Properties.Resources.texAffixHauntedIcon, false);
            ImageConversion.LoadImage(LunarIconBmp2, Properties.Resources.texAffixLunarIcon, false);
            BlueIconBmp2.filterMode = FilterMode.Point;
            RedIconBmp2.filterMode = FilterMode.Point;
            WhiteIconBmp2.filterMode = FilterMode.Point;
            PoisonIconBmp2.filterMode = FilterMode.Point;
            HauntedIconBmp2.filterMode = FilterMode.Point;
            LunarIconBmp2.filterMode = FilterMode.Point;
            Sprite BlueIcon2 = Sprite.Create(BlueIconBmp2, rec128, half);
            Sprite RedIcon2 = Sprite.Create(RedIconBmp2, rec128, half);
            Sprite WhiteIcon2 = Sprite.Create(WhiteIconBmp2, rec128, half);
            Sprite PoisonIcon2 = Sprite.Create(PoisonIconBmp2, rec128, half);
            Sprite HauntedIcon2 = Sprite.Create(HauntedIconBmp2, rec128, half);
            Sprite LunarIcon2 = Sprite.Create(LunarIconBmp2, rec128, half);
            Resources.Load<EquipmentDef>("equipmentdefs/AffixBlue").pickupIconSprite = BlueIcon2;
            Resources.Load<EquipmentDef>("equipmentdefs/AffixHaunted").pickupIconSprite = HauntedIcon2;
            Resources.Load<EquipmentDef>("equipmentdefs/AffixPoison").pickupIconSprite = PoisonIcon2;
            Resources.Load<EquipmentDef>("equipmentdefs/AffixRed").pickupIconSprite = RedIcon2;
            Resources.Load<EquipmentDef>("equipmentdefs/AffixWhite").pickupIconSprite = WhiteIcon2;
            if (LunarYellowEliteEquipTexture.Value)
            {
                Resources.Load<EquipmentDef>("equipmentdefs/AffixLunar").pickupIconSprite = LunarIcon2;
            }
        }
        #region Ping Info
        // Loads every ping and charge icon from embedded images, stores the shared ones in the
        // static sprite fields, and attaches PingInfoProvider overrides to prefabs grouped by
        // config entry. Prefabs that already carry a PingInfoProvider, such as the cauldrons, go
        // through GetComponent; the rest get AddComponent. PingIconChanger reuses the static
        // sprites for objects placed directly in scenes.
        public void PingInfo()
        {
            Debug.Log("Ping Info Loaded");
            Texture2D CauldronIconBmp = new Texture2D(256, 256, TextureFormat.RGBA32, false);
            Texture2D ShrineCleanseIconBmp = new Texture2D(256, 256, TextureFormat.RGBA32, false);
            Texture2D ExclamationIconBmp = new Texture2D(192, 192, TextureFormat.RGBA32, false);
            Texture2D LockboxIconBmp = new Texture2D(256, 256, TextureFormat.RGBA32, false);
            Texture2D PrintInteractIconBmp = new Texture2D(256, 256, TextureFormat.RGBA32, false);
            Texture2D ScrapperInteractIconBmp = new Texture2D(256, 256, TextureFormat.RGBA32, false);
            Texture2D SeerIconBmp = new Texture2D(256, 256, TextureFormat.RGBA32, false);

            ImageConversion.LoadImage(CauldronIconBmp, Properties.Resources.CauldronIcon, false);
            ImageConversion.LoadImage(ShrineCleanseIconBmp, Properties.Resources.CleanseIcon, false);
            ImageConversion.LoadImage(ExclamationIconBmp, Properties.Resources.ExclamationIcon, false);
            ImageConversion.LoadImage(LockboxIconBmp, Properties.Resources.LockedIcon, false);
            ImageConversion.LoadImage(PrintInteractIconBmp, Properties.Resources.PrinterIcon, false);
            ImageConversion.LoadImage(ScrapperInteractIconBmp, Properties.Resources.ScrapperIcon, false);
            ImageConversion.LoadImage(SeerIconBmp, Properties.Resources.SeerIcon, false);
            CauldronIconBmp.filterMode = FilterMode.Point;
            ShrineCleanseIconBmp.filterMode = FilterMode.Point;
            ExclamationIconBmp.filterMode = FilterMode.Point;
            LockboxIconBmp.filterMode = FilterMode.Point;
            PrintInteractIconBmp.filterMode = FilterMode.Point;
            ScrapperInteractIconBmp.filterMode = FilterMode.Point;
            SeerIconBmp.filterMode = FilterMode.Point;

            //Load onto Texture
            CauldronIconBmp.Apply();
            ShrineCleanseIconBmp.Apply();
            ExclamationIconBmp.Apply();
            LockboxIconBmp.Apply();
            PrintInteractIconBmp.Apply();
            ScrapperInteractIconBmp.Apply();
            SeerIconBmp.Apply();

            //Make into an actual picture
            CauldronIcon = Sprite.Create(CauldronIconBmp, rec256, half);
            SeerIcon = Sprite.Create(SeerIconBmp, rec256, half);
            ExclamationIcon = Sprite.Create(ExclamationIconBmp, rec192, half);

            Sprite ShrineCleanseIcon = Sprite.Create(ShrineCleanseIconBmp, rec256, half);
            Sprite LockboxIcon = Sprite.Create(LockboxIconBmp, rec256, half);
            Sprite PrintInteractIcon = Sprite.Create(PrintInteractIconBmp, rec256, half);
            Sprite ScrapperInteractIcon = Sprite.Create(ScrapperInteractIconBmp, rec256, half);

            //Custom Icons
            GShrineCleanse.AddComponent<PingInfoProvider>().pingIconOverride = ShrineCleanseIcon;
            GLockbox.AddComponent<PingInfoProvider>().pingIconOverride = LockboxIcon;
            Resources.Load<GameObject>("Prefabs/networkedobjects/SeerStation").AddComponent<PingInfoProvider>().pingIconOverride = SeerIcon;
            Resources.Load<GameObject>("Prefabs/networkedobjects/GoldshoresBeacon").AddComponent<PingInfoProvider>().pingIconOverride = ExclamationIcon;
            Resources.Load<GameObject>("Prefabs/networkedobjects/RadarTower").AddComponent<PingInfoProvider>().pingIconOverride = ExclamationIcon;
            // Without the scrapper option the scrapper prefab gets no override, while its sprite
            // is still built above.
            if (ScrapperEnable.Value)
            {
                Resources.Load<GameObject>("Prefabs/networkedobjects/chest/Scrapper").AddComponent<PingInfoProvider>().pingIconOverride = ScrapperInteractIcon;
            }
            Resources.Load<GameObject>("Prefabs/networkedobjects/LunarCauldron, GreenToRed Variant").GetComponent<PingInfoProvider>().pingIconOverride = CauldronIcon;
            Resources.Load<GameObject>("Prefabs/networkedobjects/LunarCauldron, WhiteToGreen").GetComponent<PingInfoProvider>().pingIconOverride = CauldronIcon;
            Resources.Load<GameObject>("Prefabs/networkedobjects/LunarCauldron, RedToWhite Variant").GetComponent<PingInfoProvider>().pingIconOverride = CauldronIcon;
            
            // A texture created at 0 by 0 and filled from the exclamation image. The sprite made
            // from it uses recnothing, a zero-size rect, and becomes the artifact shell's ping
            // icon.
            Texture2D EmptyTex = new Texture2D(0, 0, TextureFormat.RGBA32, false);
            ImageConversion.LoadImage(EmptyTex, Properties.Resources.ExclamationIcon, false);
            Sprite EmptySprite = Sprite.Create(EmptyTex, recnothing, half);
            Resources.Load<GameObject>("Prefabs/characterbodies/ArtifactShellBody").AddComponent<PingInfoProvider>().pingIconOverride = EmptySprite;

            #region Chest Icon
            Texture2D LegendaryTex = new Texture2D(384, 256, TextureFormat.RGBA32, false);
            ImageConversion.LoadImage(LegendaryTex, Properties.Resources.ChestLegendaryIcon, false);
            LegendaryTex.filterMode = FilterMode.Point;
            Texture2D InvisTex = new Texture2D(256, 256, TextureFormat.RGBA32, false);
            ImageConversion.LoadImage(InvisTex, Properties.Resources.ChestInvisibleIcon, false);
            InvisTex.filterMode = FilterMode.Point;
            Sprite ChestInvisIcon = Sprite.Create(InvisTex, rec256, half);

            Texture2D CasinoTex = new Texture2D(256, 320, TextureFormat.RGBA32, false);
            ImageConversion.LoadImage(CasinoTex, Properties.Resources.ChestCasinoIcon, false);
            CasinoTex.filterMode = FilterMode.Point;
            Sprite CasinoChestIcon = Sprite.Create(CasinoTex, rechalftall, half);

            Texture2D ChestLargeTex = new Texture2D(256, 256, TextureFormat.RGBA32, false);
            Texture2D ChestEquipTex = new Texture2D(256, 256, TextureFormat.RGBA32, false);
            Texture2D ChestLunarTex = new Texture2D(256, 256, TextureFormat.RGBA32, false);
            Texture2D ShrineBloodTex = new Texture2D(256, 256, TextureFormat.RGBA32, false);
            Texture2D ShrineChanceTex = new Texture2D(256, 256, TextureFormat.RGBA32, false);
            Texture2D ShrineHealTex = new Texture2D(256, 256, TextureFormat.RGBA32, false);
            Texture2D ShrineMountainTex = new Texture2D(256, 256, TextureFormat.RGBA32, false);
            Texture2D ShrineOrderTex = new Texture2D(256, 256, TextureFormat.RGBA32, false);
            Texture2D ShrineGoldTex = new Texture2D(256, 384, TextureFormat.RGBA32, false);
            Texture2D DroneHealTex = new Texture2D(256, 256, TextureFormat.RGBA32, false);
            Texture2D DroneEquipTex = new Texture2D(256, 256, TextureFormat.RGBA32, false);
            Texture2D DroneTurretTex = new Texture2D(256, 256, TextureFormat.RGBA32, false);
            Texture2D DroneMegaTex = new Texture2D(384, 256, TextureFormat.RGBA32, false);
            Texture2D DroneFlameTex = new Texture2D(256, 320, TextureFormat.RGBA32, false);
            Texture2D DroneMissileTex = new Texture2D(256, 320, TextureFormat.RGBA32, false);
            Texture2D DroneEmergencyTex = new Texture2D(320, 320, TextureFormat.RGBA32, false);
            ImageConversion.LoadImage(ChestLargeTex, Properties.Resources.ChestLargeIcon, false);
            ImageConversion.LoadImage(ChestEquipTex, Properties.Resources.ChestEquipIcon, false);
            ImageConversion.LoadImage(ChestLunarTex, Properties.Resources.ChestLunarIcon, false);
            ImageConversion.LoadImage(ShrineBloodTex, Properties.Resources.ShrineBloodIcon, false);
            ImageConversion.LoadImage(ShrineChanceTex, Properties.Resources.ShrineChanceIcon, false);
            ImageConversion.LoadImage(ShrineHealTex, Properties.Resources.ShrineHealIcon, false);
            ImageConversion.LoadImage(ShrineMountainTex, Properties.Resources.ShrineMountainIcon, false);
            ImageConversion.LoadImage(ShrineOrderTex, Properties.Resources.ShrineOrderIcon, false);
            ImageConversion.LoadImage(ShrineGoldTex, Properties.Resources.ShrineGoldIcon, false);
            ImageConversion.LoadImage(DroneHealTex, Properties.Resources.DroneHealIcon, false);
            ImageConversion.LoadImage(DroneEquipTex, Properties.Resources.DroneEquipmentIcon, false);
            ImageConversion.LoadImage(DroneTurretTex, Properties.Resources.DroneTurretIcon, false);
            ImageConversion.LoadImage(DroneMegaTex, Properties.Resources.DroneMegaIcon, false);
            ImageConversion.LoadImage(DroneFlameTex, Properties.Resources.DroneFlameIcon, false);
            ImageConversion.LoadImage(DroneMissileTex, Properties.Resources.DroneMissileIcon, false);
            ImageConversion.LoadImage(DroneEmergencyTex, Properties.Resources.DroneEmergencyIcon, false);
            ChestLargeTex.filterMode = FilterMode.Point;
            ChestEquipTex.filterMode = FilterMode.Point;
            ChestLunarTex.filterMode = FilterMode.Point;
            ShrineBloodTex.filterMode = FilterMode.Point;
            ShrineChanceTex.filterMode = FilterMode.Point;
            ShrineHealTex.filterMode = FilterMode.Point;
            ShrineMountainTex.filterMode = FilterMode.Point;
            ShrineOrderTex.filterMode = FilterMode.Point;
            ShrineGoldTex.filterMode = FilterMode.Point;
            DroneHealTex.filterMode = FilterMode.Point;
            DroneEquipTex.filterMode = FilterMode.Point;
            DroneTurretTex.filterMode = FilterMode.Point;
            DroneMegaTex.filterMode = FilterMode.Point;
            DroneFlameTex.filterMode = FilterMode.Point;
            DroneMissileTex.filterMode = FilterMode.Point;
            DroneEmergencyTex.filterMode = FilterMode.Point;
            Sprite ChestLargeIcon = Sprite.Create(ChestLargeTex, rec256, half);
            Sprite ChestEquipIcon = Sprite.Create(ChestEquipTex, rec256, half);
            Sprite ShrineBloodIcon = Sprite.Create(ShrineBloodTex, rec256, half);
            Sprite ShrineChanceIcon = Sprite.Create(ShrineChanceTex, rec256, half);
            Sprite ShrineHealIcon = Sprite.Create(ShrineHealTex, rec256, half);
            Sprite ShrineMountainIcon = Sprite.Create(ShrineMountainTex, rec256, half);
            Sprite ShrineGoldIcon = Sprite.Create(ShrineGoldTex, rectall, half);
            Sprite DroneHealIcon = Sprite.Create(DroneHealTex, rec256, half);
            Sprite DroneEquipIcon = Sprite.Create(DroneEquipTex, rec256, half);
            Sprite DroneTurretIcon = Sprite.Create(DroneTurretTex, rec256, half);
            Sprite DroneMegaIcon = Sprite.Create(DroneMegaTex, recwide, half);
            Sprite DroneFlameIcon = Sprite.Create(DroneFlameTex, rechalftall, half);
            Sprite DroneMissileIcon = Sprite.Create(DroneMissileTex, rechalftall, half);
            Sprite DroneEmergencyIcon = Sprite.Create(DroneEmergencyTex, rec320, half);


            ChestLunarIcon = ChestIcon; //Default if disabled, shouldn't be but code will say it's fine without.
            LegendaryChestIcon = ChestIcon; //Default if disabled, shouldn't be but code will say it's fine without.
            ShrineOrderIcon = ShrineIcon; //Default if disabled, shouldn't be but code will say it's fine without.
            TimedChestIcon = ChestIcon; //Default if disabled, shouldn't be but code will say it's fine without.
            // The timed chest texture is always loaded; TimedChestIcon uses it only when
            // ChestLargeEnable is on.
            Texture2D TimedChestTex = new Texture2D(256, 256, TextureFormat.RGBA32, false);
            ImageConversion.LoadImage(TimedChestTex, Properties.Resources.ChestTimedIcon, false);
            TimedChestTex.filterMode = FilterMode.Point;
            // ChestLunarIcon is replaced only here; otherwise the lunar chest and lunar shop
            // terminals in PingIconChanger fall back to ChestIcon.
            if (ChestMiscEnable.Value)
            {
                ChestLunarIcon = Sprite.Create(ChestLunarTex, rec256, half);//I don't like how they use the in-game one for this one.
                Resources.Load<GameObject>("Prefabs/networkedobjects/chest/EquipmentBarrel").AddComponent<PingInfoProvider>().pingIconOverride = ChestEquipIcon;
                Resources.Load<GameObject>("Prefabs/networkedobjects/chest/MultiShopEquipmentTerminal").AddComponent<PingInfoProvider>().pingIconOverride = ChestEquipIcon;
                Resources.Load<GameObject>("Prefabs/networkedobjects/chest/LunarChest").AddComponent<PingInfoProvider>().pingIconOverride = ChestLunarIcon;
            }
            if (ChestLargeEnable.Value)
            {
                Resources.Load<GameObject>("Prefabs/networkedobjects/chest/Chest2").AddComponent<PingInfoProvider>().pingIconOverride = ChestLargeIcon;
                Resources.Load<GameObject>("Prefabs/networkedobjects/chest/MultiShopLargeTerminal").AddComponent<PingInfoProvider>().pingIconOverride = ChestLargeIcon;
                TimedChestIcon = Sprite.Create(TimedChestTex, rec256, half);
            }
            // With the casino option off and large chests on, the casino chest falls back to the
            // large chest icon; with the casino option on, only the block below runs for it.
            if (!ChestCasinoEnable.Value && ChestLargeEnable.Value)
            {
                Resources.Load<GameObject>("Prefabs/networkedobjects/chest/CasinoChest").AddComponent<PingInfoProvider>().pingIconOverride = ChestLargeIcon;
            }
            if (ChestCasinoEnable.Value)
            {
                Resources.Load<GameObject>("Prefabs/networkedobjects/chest/CasinoChest").AddComponent<PingInfoProvider>().pingIconOverride = CasinoChestIcon;
            }
            if (ChestInvisEnable.Value)
            {
                Resources.Load<GameObject>("Prefabs/networkedobjects/chest/Chest1StealthedVariant").AddComponent<PingInfoProvider>().pingIconOverride = ChestInvisIcon;
            }
            // LegendaryChestIcon is also read by PingIconChanger for scene-placed GoldChest
            // objects, so with this off those get ChestIcon.
            if (ChestLegendaryEnable.Value)
            {
                LegendaryChestIcon = Sprite.Create(LegendaryTex, recwide, half);
                Resources.Load<GameObject>("Prefabs/networkedobjects/chest/GoldChest").AddComponent<PingInfoProvider>().pingIconOverride = LegendaryChestIcon;
            }
            if (ShrinesMountainEnable.Value)
            {
                Resources.Load<GameObject>("Prefabs/networkedobjects/shrines/ShrineBoss").AddComponent<PingInfoProvider>().pingIconOverride = ShrineMountainIcon;
            }
            if (ShrinesGoldEnable.Value)
            {
                Resources.Load<GameObject>("Prefabs/networkedobjects/shrines/ShrineGoldshoresAccess").AddComponent<PingInfoProvider>().pingIconOverride = ShrineGoldIcon;
            }
            //Shrines
            if (ShrinesRestEnable.Value)
            {
                // ShrineOrderIcon is replaced here and reused by PingIconChanger for the moon2
                // order shrine.
                ShrineOrderIcon = Sprite.Create(ShrineOrderTex, rec256, half);

                Resources.Load<GameObject>("Prefabs/networkedobjects/shrines/ShrineBlood").AddComponent<PingInfoProvider>().pingIconOverride = ShrineBloodIcon;
                Resources.Load<GameObject>("Prefabs/networkedobjects/shrines/ShrineChance").AddComponent<PingInfoProvider>().pingIconOverride = ShrineChanceIcon;
                Resources.Load<GameObject>("Prefabs/networkedobjects/shrines/ShrineHealing").AddComponent<PingInfoProvider>().pingIconOverride = ShrineHealIcon;
                Resources.Load<GameObject>("Prefabs/networkedobjects/shrines/ShrineRestack").AddComponent<PingInfoProvider>().pingIconOverride = ShrineOrderIcon;
            }
            //Broken Drones Are Dumb, they all share their name with their non-broken counterparts
            if (DronesMainEnabled.Value)
            {
                Resources.Load<GameObject>("Prefabs/networkedobjects/brokendrones/Turret1Broken").AddComponent<PingInfoProvider>().pingIconOverride = DroneTurretIcon;
                Resources.Load<GameObject>("Prefabs/networkedobjects/brokendrones/Drone2Broken").AddComponent<PingInfoProvider>().pingIconOverride = DroneHealIcon;
                Resources.Load<GameObject>("Prefabs/networkedobjects/brokendrones/EmergencyDroneBroken").AddComponent<PingInfoProvider>().pingIconOverride = DroneEmergencyIcon;
                Resources.Load<GameObject>("Prefabs/networkedobjects/brokendrones/EquipmentDroneBroken").AddComponent<PingInfoProvider>().pingIconOverride = DroneEquipIcon;
            }
            if (DronesEmergencyEnable.Value)
            {
                Resources.Load<GameObject>("Prefabs/networkedobjects/brokendrones/EmergencyDroneBroken").AddComponent<PingInfoProvider>().pingIconOverride = DroneEmergencyIcon;
            }
            // With Emergency off but Main on, the emergency drone gets the healing drone icon in
            // place of the one Main has already given it.
            if (!DronesEmergencyEnable.Value && DronesMainEnabled.Value)
            {
                Resources.Load<GameObject>("Prefabs/networkedobjects/brokendrones/EmergencyDroneBroken").GetComponent<PingInfoProvider>().pingIconOverride = DroneHealIcon;
            }
            // The mega drone, flame and missile drone icons use the wide and tall rects that match
            // their texture sizes.
            if (DronesMegaEnabled.Value)
            {
                Resources.Load<GameObject>("Prefabs/networkedobjects/brokendrones/MegaDroneBroken").AddComponent<PingInfoProvider>().pingIconOverride = DroneMegaIcon;
            }
            if (DronesOffensiveEnable.Value)
            {
                Resources.Load<GameObject>("Prefabs/networkedobjects/brokendrones/FlameDroneBroken").AddComponent<PingInfoProvider>().pingIconOverride = DroneFlameIcon;
                Resources.Load<GameObject>("Prefabs/networkedobjects/brokendrones/MissileDroneBroken").AddComponent<PingInfoProvider>().pingIconOverride = DroneMissileIcon;
            }
            #endregion
            #region Printer Icons
            Texture2D LargePrinterTex = new Texture2D(256, 256, TextureFormat.RGBA32, false);
            Texture2D MiliPrinterTex = new Texture2D(320, 256, TextureFormat.RGBA32, false);
            Texture2D WildPrinterTex = new Texture2D(256, 256, TextureFormat.RGBA32, false);
            ImageConversion.LoadImage(LargePrinterTex, Properties.Resources.PrinterLargeIcon, false);
            ImageConversion.LoadImage(MiliPrinterTex, Properties.Resources.PrinterMiliIcon, false);
            ImageConversion.LoadImage(WildPrinterTex, Properties.Resources.PrinterWildIcon, false);
            LargePrinterTex.filterMode = FilterMode.Point;
            MiliPrinterTex.filterMode = FilterMode.Point;
            WildPrinterTex.filterMode = FilterMode.Point;
            Sprite LargePrinterIcon = Sprite.Create(LargePrinterTex, rec256, half);
            Sprite MiliPrinterIcon = Sprite.Create(MiliPrinterTex, rechalfwide, half);
            Sprite WildPrinterIcon = Sprite.Create(WildPrinterTex, rec256, half);
            // The white printer always gets the generic printer icon.
            Resources.Load<GameObject>("Prefabs/networkedobjects/chest/Duplicator").AddComponent<PingInfoProvider>().pingIconOverride = PrintInteractIcon;
            if (!PrintersSpecificEnable.Value) //If false, just uses the old icon for large and military
            {
                Resources.Load<GameObject>("Prefabs/networkedobjects/chest/DuplicatorLarge").AddComponent<PingInfoProvider>().pingIconOverride = PrintInteractIcon;
                Resources.Load<GameObject>("Prefabs/networkedobjects/chest/DuplicatorMilitary").AddComponent<PingInfoProvider>().pingIconOverride = PrintInteractIcon;
                Resources.Load<GameObject>("Prefabs/networkedobjects/chest/DuplicatorWild").AddComponent<PingInfoProvider>().pingIconOverride = PrintInteractIcon;
            }
            // These three lines run whether PrintersSpecificEnable is on or off.
            Resources.Load<GameObject>("Prefabs/networkedobjects/chest/DuplicatorLarge").AddComponent<PingInfoProvider>().pingIconOverride = LargePrinterIcon;
            Resources.Load<GameObject>("Prefabs/networkedobjects/chest/DuplicatorMilitary").AddComponent<PingInfoProvider>().pingIconOverride = MiliPrinterIcon;
            Resources.Load<GameObject>("Prefabs/networkedobjects/chest/DuplicatorWild").AddComponent<PingInfoProvider>().pingIconOverride = WildPrinterIcon;
            #endregion
            #region Category Chests
            Texture2D CategoryDamageTex = new Texture2D(256, 256, TextureFormat.RGBA32, false);//red
            Texture2D CategoryHealTex = new Texture2D(256, 256, TextureFormat.RGBA32, false);//green
            Texture2D CategoryUtilityTex = new Texture2D(256, 256, TextureFormat.RGBA32, false);//yellow
            ImageConversion.LoadImage(CategoryDamageTex, Properties.Resources.ChestDamageIcon, false);
            ImageConversion.LoadImage(CategoryHealTex, Properties.Resources.ChestHealIcon, false);
            ImageConversion.LoadImage(CategoryUtilityTex, Properties.Resources.ChestUtilIcon, false);
            CategoryDamageTex.filterMode = FilterMode.Point;
            CategoryHealTex.filterMode = FilterMode.Point;
            CategoryUtilityTex.filterMode = FilterMode.Point;
            Sprite CategoryDamage = Sprite.Create(CategoryDamageTex, rec256, half);
            Sprite CategoryHeal = Sprite.Create(CategoryHealTex, rec256, half);
            Sprite CategoryUtility = Sprite.Create(CategoryUtilityTex, rec256, half);
            // The category textures and sprites are built either way; only the prefab assignment
            // depends on ChestCategoryEnable.
            if (ChestCategoryEnable.Value)
            {
                Resources.Load<GameObject>("Prefabs/networkedobjects/chest/CategoryChestDamage").AddComponent<PingInfoProvider>().pingIconOverride = CategoryDamage;
                Resources.Load<GameObject>("Prefabs/networkedobjects/chest/CategoryChestHealing").AddComponent<PingInfoProvider>().pingIconOverride = CategoryHeal;
                Resources.Load<GameObject>("Prefabs/networkedobjects/chest/CategoryChestUtility").AddComponent<PingInfoProvider>().pingIconOverride = CategoryUtility;
            }
            #endregion
            #region Void Fields Related
            Texture2D NullCellVentTex = new Texture2D(256, 256, TextureFormat.RGBA32, false);
            ImageConversion.LoadImage(NullCellVentTex, Properties.Resources.CellIcon, false);
            NullCellVentTex.filterMode = FilterMode.Point;
            // NullVentIcon is also read by the cell activation hook set up in Awake, as the charge
            // indicator's icon.
            NullVentIcon = AttackIcon; //Default if disabled, shouldn't be but code will say it's fine without.
            if (NullSafeVentEnable.Value)
            {
                NullVentIcon = Sprite.Create(NullCellVentTex, rec320, half);
            }
            Texture2D BackpackTex = new Texture2D(256, 256, TextureFormat.RGBA32, false);
            ImageConversion.LoadImage(BackpackTex, Properties.Resources.ScavBagIcon, false);
            BackpackTex.filterMode = FilterMode.Point;
            Sprite BackpackIcon = Sprite.Create(BackpackTex, rec256, half);

            // The backpack icon has no config switch and is always assigned to both scavenger
            // backpacks.
            Resources.Load<GameObject>("Prefabs/networkedobjects/ScavBackpack").AddComponent<PingInfoProvider>().pingIconOverride = BackpackIcon;
            Resources.Load<GameObject>("Prefabs/networkedobjects/ScavLunarBackpack").AddComponent<PingInfoProvider>().pingIconOverride = BackpackIcon;
            Texture2D PortalTex = new Texture2D(256, 320, TextureFormat.RGBA32, false);

            ImageConversion.LoadImage(PortalTex, Properties.Resources.PortalIcon, false);
            PortalTex.filterMode = FilterMode.Point;
            // PortalIcon is also stored for PingIconChanger, which gives it to bazaar portals and
            // the arena portal found in those scenes.
            PortalIcon = Sprite.Create(PortalTex, rechalftall, half);

            Resources.Load<GameObject>("Prefabs/networkedobjects/PortalArtifactworld").AddComponent<PingInfoProvider>().pingIconOverride = PortalIcon;
            Resources.Load<GameObject>("Prefabs/networkedobjects/PortalArena").AddComponent<PingInfoProvider>().pingIconOverride = PortalIcon;
            Resources.Load<GameObject>("Prefabs/networkedobjects/PortalGoldshores").AddComponent<PingInfoProvider>().pingIconOverride = PortalIcon;
            Resources.Load<GameObject>("Prefabs/networkedobjects/PortalShop").AddComponent<PingInfoProvider>().pingIconOverride = PortalIcon;
            Resources.Load<GameObject>("Prefabs/networkedobjects/PortalMS").AddComponent<PingInfoProvider>().pingIconOverride = PortalIcon;
            // The four captain supply drops share the exclamation icon.
            Resources.Load<GameObject>("Prefabs/networkedobjects/captainsupplydrops/CaptainSupplyDrop, Healing").AddComponent<PingInfoProvider>().pingIconOverride = ExclamationIcon;
            Resources.Load<GameObject>("Prefabs/networkedobjects/captainsupplydrops/CaptainSupplyDrop, Shocking").AddComponent<PingInfoProvider>().pingIconOverride = ExclamationIcon;
            Resources.Load<GameObject>("Prefabs/networkedobjects/captainsupplydrops/CaptainSupplyDrop, EquipmentRestock").AddComponent<PingInfoProvider>().pingIconOverride = ExclamationIcon;
            Resources.Load<GameObject>("Prefabs/networkedobjects/captainsupplydrops/CaptainSupplyDrop, Hacking").AddComponent<PingInfoProvider>().pingIconOverride = ExclamationIcon;

            // CubeIcon is a game sprite, so the moon batteries need no loaded image.
            Resources.Load<GameObject>("Prefabs/networkedobjects/MoonBatteryBlood").AddComponent<PingInfoProvider>().pingIconOverride = CubeIcon;
            Resources.Load<GameObject>("Prefabs/networkedobjects/MoonBatteryDesign").AddComponent<PingInfoProvider>().pingIconOverride = CubeIcon;
            Resources.Load<GameObject>("Prefabs/networkedobjects/MoonBatteryMass").AddComponent<PingInfoProvider>().pingIconOverride = CubeIcon;
            Resources.Load<GameObject>("Prefabs/networkedobjects/MoonBatterySoul").AddComponent<PingInfoProvider>().pingIconOverride = CubeIcon;

            Resources.Load<GameObject>("Prefabs/networkedobjects/NullSafeWard").AddComponent<PingInfoProvider>().pingIconOverride = NullVentIcon;
            Resources.Load<GameObject>("Prefabs/networkedobjects/TimedChest").AddComponent<PingInfoProvider>().pingIconOverride = TimedChestIcon;
            Resources.Load<GameObject>("Prefabs/networkedobjects/HumanFan").AddComponent<PingInfoProvider>().pingIconOverride = ExclamationIcon;
            // The rescue ship icon is shared by the volatile battery pickup, its attachment and
            // the survivor pod panel.
            Sprite RescueShipIcon = Resources.Load<Sprite>("textures/miscicons/texRescueshipIcon");
            Resources.Load<GameObject>("Prefabs/networkedobjects/QuestVolatileBatteryAttachment").AddComponent<PingInfoProvider>().pingIconOverride = RescueShipIcon;
            Resources.Load<GameObject>("Prefabs/networkedobjects/QuestVolatileBatteryWorldPickup").AddComponent<PingInfoProvider>().pingIconOverride = RescueShipIcon;
            Resources.Load<GameObject>("Prefabs/networkedobjects/SurvivorPodBatteryPanel").AddComponent<PingInfoProvider>().pingIconOverride = RescueShipIcon;
            Resources.Load<GameObject>("Prefabs/networkedobjects/LogPickup").AddComponent<PingInfoProvider>().pingIconOverride = ExclamationIcon;
            Resources.Load<GameObject>("Prefabs/networkedobjects/LogPickup2").AddComponent<PingInfoProvider>().pingIconOverride = ExclamationIcon;
            #endregion
            #region Primordial Teleporter
            // Both primordial icons are built first and replaced by game icons when
            // PrimordialTPEnable is off. PrimordialTeleporterChargedIcon goes to the charging
            // indicator in PingIconChanger.
            Texture2D LunarTeleporterIconTex = new Texture2D(256, 320, TextureFormat.DXT5, false);
            ImageConversion.LoadImage(LunarTeleporterIconTex, Properties.Resources.PrimordialTeleporterIcon, false);
            LunarTeleporterIconTex.filterMode = FilterMode.Point;
            PrimordialTeleporterIcon = Sprite.Create(LunarTeleporterIconTex, rec512, half);
            Texture2D LunarTeleporterChargedIconTex = new Texture2D(256, 320, TextureFormat.DXT5, false);//Charged White
            ImageConversion.LoadImage(LunarTeleporterChargedIconTex, Properties.Resources.PrimordialTeleporterChargedIcon, false);
            LunarTeleporterChargedIconTex.filterMode = FilterMode.Point;
            PrimordialTeleporterChargedIcon = Sprite.Create(LunarTeleporterChargedIconTex, rec512, half);
            if (!PrimordialTPEnable.Value)
            {
                Sprite TeleporterIcon = Resources.Load<Sprite>("textures/miscicons/texTeleporterIconOutlined");
                // Takes the sprite from the first icon slot of the game's teleporter charging
                // indicator prefab.
                Sprite TeleporterChargingSprite = Resources.Load<GameObject>("Prefabs/PositionIndicators/TeleporterChargingPositionIndicator").GetComponent<RoR2.UI.ChargeIndicatorController>().iconSprites[0].sprite;
                PrimordialTeleporterIcon = TeleporterIcon;
                PrimordialTeleporterChargedIcon = TeleporterChargingSprite;
            }
            // The ping override goes on both the lunar teleporter variant and its prongs.
            Resources.Load<GameObject>("Prefabs/networkedobjects/teleporters/LunarTeleporter Variant").AddComponent<PingInfoProvider>().pingIconOverride = PrimordialTeleporterIcon;
            Resources.Load<GameObject>("Prefabs/networkedobjects/teleporters/LunarTeleporterProngs").AddComponent<PingInfoProvider>().pingIconOverride = PrimordialTeleporterIcon;

            #endregion

        }
        #endregion


        // Instance field holding the pivot object created under the Lockbox prefab; it is kept and
        // reused across scenes.
        private GameObject LockboxHPivot;

        // Does its work before calling orig, so the lockbox prefab's projector already has a pivot
        // when the scene director's own Awake runs.
        public void RustyLockboxMethod(On.RoR2.SceneDirector.orig_Awake orig, SceneDirector self)
        {
            // The pivot is parented to the shared Lockbox prefab, so a scene Awake makes it only
            // when there is none yet (or it was destroyed).
            if (LockboxHPivot == null)
            {
                LockboxHPivot = new GameObject("LockboxHoloPivot");
                // localPosition is set while the object has no parent, and SetParent with
                // worldPositionStays false keeps local values, so the pivot ends up 2 units above
                // the lockbox's origin.
                LockboxHPivot.transform.localPosition = new Vector3(0, 2, 0);
                LockboxHPivot.transform.SetParent(GLockbox.transform, false);
            }
            // Reassigned on every scene, even when the pivot already existed.
            GLockbox.GetComponent<HologramProjector>().hologramPivot = LockboxHPivot.transform;
            orig(self);
        }

        // Runs when a run is destroyed and appends one Pearl and one ShinyPearl entry. Each Add
        // result is assigned back to entries.
        public void Run_onRunDestroyGlobal(Run obj)
        {
            dtPearls.entries = dtPearls.entries.Add(Pearl);
            dtPearls.entries = dtPearls.entries.Add(ShinyPearl);
            base.Logger.LogMessage("RunEnd: Added Pearl and ShinyPearl to Dtpearls.");
        }

        // Runs at every run start and removes the pearl entries in four passes, each taking out
        // Pearl and then ShinyPearl. It then does the one-time work when this is the session's
        // first run.
        public void Run_onRunStartGlobal(Run obj)
        {
            dtPearls.entries = dtPearls.entries.Remove(Pearl);
            dtPearls.entries = dtPearls.entries.Remove(ShinyPearl);
            dtPearls.entries = dtPearls.entries.Remove(Pearl);
            dtPearls.entries = dtPearls.entries.Remove(ShinyPearl);
            dtPearls.entries = dtPearls.entries.Remove(Pearl);
            dtPearls.entries = dtPearls.entries.Remove(ShinyPearl);
            dtPearls.entries = dtPearls.entries.Remove(Pearl);
            dtPearls.entries = dtPearls.entries.Remove(ShinyPearl);

            base.Logger.LogMessage("RunStart: Removed Pearl and ShinyPearl to Dtpearls.");
            // First run only: links the fake burn buffs to their damage-over-time definitions and
            // flags the AffixLunar pickup as lunar.
            if (RunFirstTimeDone == false)
            {
                RunFirstTimeDone = true;
                GetDotDef();
                PickupCatalog.GetPickupDef(PickupCatalog.FindPickupIndex("EquipmentIndex.AffixLunar")).isLunar = true;
            }
        }

        //Ping Change
        public void PingIconChanger(On.RoR2.SceneDirector.orig_Start orig, SceneDirector self)
        {
            // orig runs first, so the scene's objects exist when the branches below search for
            // them. The scene is identified by its base scene name, at most one branch matches,
            // and the teleporter block at the end runs for every scene.
            orig(self);
            if (SceneInfo.instance.sceneDef.baseSceneName == "skymeadow")
            {
                // Relies on a PortalDialer object existing in this scene; GameObject.Find returns
                // null when it does not.
                GameObject.Find("PortalDialer").AddComponent<PingInfoProvider>().pingIconOverride = ExclamationIcon;
            }
            else if (SceneInfo.instance.sceneDef.baseSceneName == "frozenwall")
            {
                genericlist = UnityEngine.Object.FindObjectsOfType(typeof(GenericDisplayNameProvider)) as GenericDisplayNameProvider[];
                for (int j = 0; j < genericlist.Length; j++)
                {
                    // Contains accepts any name that includes HumanFan, while TimedChest must
                    // match exactly, so a renamed clone would be missed.
                    if (genericlist[j].name.Contains("HumanFan"))
                    {
                        genericlist[j].gameObject.AddComponent<PingInfoProvider>().pingIconOverride = ExclamationIcon;
                    }
                    else if (genericlist[j].name.Equals("TimedChest"))
                    {
                        genericlist[j].gameObject.AddComponent<PingInfoProvider>().pingIconOverride = TimedChestIcon;
                    }
                }

                // Each branch that filled a scratch array nulls it and forces a garbage collection
                // at the end.
                genericlist = null;
                GC.Collect();
            }
            else if (SceneInfo.instance.sceneDef.baseSceneName == "blackbeach")
            {
                // Searches under the scene's preplaced-objects holder, inactive children included.
                GameObject PreplacedHolder = UnityEngine.GameObject.Find("HOLDER: Preplaced Objects");
                if (PreplacedHolder != null)
                {
                    portalstatuelist = PreplacedHolder.GetComponentsInChildren<UnlockableGranter>(true);
                    // Counts inactive UnlockableGranter objects while walking the array and,
                    // whenever the running count is exactly 3, activates the second element. With
                    // three inactive granters in the first three slots, element 1 is switched on
                    // when i reaches 2. Once more inactive ones push the count past 3, the check
                    // stops matching.
                    int inactiveCount = 0;
                    for (int i = 0; i < portalstatuelist.Length; i++)
                    {
                        if (portalstatuelist[i].gameObject.activeSelf == false)
                        {
                            inactiveCount++;
                        }
                        if (inactiveCount == 3)
                        {
                            portalstatuelist[1].gameObject.SetActive(true);
                        }
                    }

                    portalstatuelist = null;
                    GC.Collect();
                }
            }
            else if (SceneInfo.instance.sceneDef.baseSceneName == "goolake")
            {
                desertplatelist = UnityEngine.Object.FindObjectsOfType(typeof(DummyPingableInteraction)) as DummyPingableInteraction[];
                for (int i = 0; i < desertplatelist.Length; i++)
                {
                    // Only pressure plates among the pingable dummies get the exclamation icon.
                    if (desertplatelist[i].name.Contains("GLPressurePlate"))
                    {
                        desertplatelist[i].gameObject.AddComponent<PingInfoProvider>().pingIconOverride = ExclamationIcon;
                    }
                }
                desertplatelist = null;
                GC.Collect();
            }
            else if (SceneInfo.instance.sceneDef.baseSceneName == "foggyswamp")
            {
                // Destroys every GameObjectUnlockableFilter component in this scene; their game
                // objects stay in place.
                GameObjectUnlockableFilter[] VoidlingFilters = UnityEngine.Object.FindObjectsOfType(typeof(GameObjectUnlockableFilter)) as GameObjectUnlockableFilter[];
                for (int i = 0; i < VoidlingFilters.Length; i++)
                {
                    UnityEngine.Object.Destroy(VoidlingFilters[i]);
                }
                VoidlingFilters = null;
                GC.Collect();
            }
            else if (SceneInfo.instance.sceneDef.baseSceneName == "dampcavesimple")
            {
                purchaserlist = UnityEngine.Object.FindObjectsOfType(typeof(PurchaseInteraction)) as PurchaseInteraction[];
                for (int i = 0; i < purchaserlist.Length; i++)
                {
                    // The locked treebot interactable gets the exclamation ping icon, a new
                    // hologram pivot at local offset (0.8, 4, -0.2), and a projector added to the
                    // scene object.
                    if (purchaserlist[i].name.Equals("TreebotUnlockInteractable"))
                    {
                        purchaserlist[i].gameObject.AddComponent<PingInfoProvider>().pingIconOverride = ExclamationIcon;
                        //TreebotPivot
                        GameObject RexHPivot = new GameObject("BrokenRexHoloPivot");
                        RexHPivot.transform.localPosition = new Vector3(0.8f, 4f, -0.2f);
                        RexHPivot.transform.SetParent(purchaserlist[i].gameObject.transform, false);
                        purchaserlist[i].gameObject.AddComponent<HologramProjector>().hologramPivot = RexHPivot.transform;
                    }
                    else if (purchaserlist[i].name.Equals("GoldChest"))
                    {
                        // A legendary chest found by name in the scene gets LegendaryChestIcon,
                        // which is ChestIcon when ChestLegendaryEnable is off.
                        purchaserlist[i].gameObject.AddComponent<PingInfoProvider>().pingIconOverride = LegendaryChestIcon;
                    }
                }
                purchaserlist = null;
                GC.Collect();
            }
            else if (SceneInfo.instance.sceneDef.baseSceneName == "rootjungle")
            {
                purchaserlist = UnityEngine.Object.FindObjectsOfType(typeof(PurchaseInteraction)) as PurchaseInteraction[];
                for (int i = 0; i < purchaserlist.Length; i++)
                {
                    if (purchaserlist[i].name.Equals("GoldChest"))
                    {
                        purchaserlist[i].gameObject.AddComponent<PingInfoProvider>().pingIconOverride = LegendaryChestIcon;
                    }
                }
                purchaserlist = null;
                GC.Collect();
            }
            else if (SceneInfo.instance.sceneDef.baseSceneName == "bazaar")
            {

                // Bazaar: purchase interactions and display-name providers are gathered once and
                // handled by name.
                purchaserlist = UnityEngine.Object.FindObjectsOfType(typeof(PurchaseInteraction)) as PurchaseInteraction[];
                genericlist = UnityEngine.Object.FindObjectsOfType(typeof(GenericDisplayNameProvider)) as GenericDisplayNameProvider[];
                // Counts retargeted seer stations, so only the first station found is changed.
                int Seer = 0;
                for (int i = 0; i < purchaserlist.Length; i++)
                {

                    if (purchaserlist[i].name.Contains("LunarCauldron,"))
                    {
                        // Cauldrons already carry a PingInfoProvider, so the existing one is
                        // updated.
                        purchaserlist[i].gameObject.GetComponent<PingInfoProvider>().pingIconOverride = CauldronIcon;
                    }
                    else if (purchaserlist[i].name.Contains("SeerStation"))
                    {

                        // True when the cleared stage count is a whole number of loops: with N
                        // stages per loop, counts 0, N, 2N and so on. Only then is the first seer
                        // station pointed at moon2.
                        if (Run.instance.NetworkstageClearCount % Run.stagesPerLoop == 0)
                        {
                            if (Seer == 0)
                            {
                                Seer++;
                                purchaserlist[i].gameObject.GetComponent<SeerStationController>().SetTargetScene(SceneCatalog.GetSceneDefFromSceneName("moon2"));
                            }
                        }
                        // Every seer station gets SeerIcon, retargeted or not.
                        purchaserlist[i].gameObject.AddComponent<PingInfoProvider>().pingIconOverride = SeerIcon;
                    }
                    else if (purchaserlist[i].name.Contains("LunarShopTerminal"))
                    {
                        // Lunar shop terminals share ChestLunarIcon, which is ChestIcon when
                        // ChestMiscEnable is off.
                        purchaserlist[i].gameObject.AddComponent<PingInfoProvider>().pingIconOverride = ChestLunarIcon;

                    }
                    else if (purchaserlist[i].name.Equals("LunarRecycler")) //Shows Hologram but above
                    {
                        // A new pivot parented to the recycler with local offset (0.1, -1, 1) and
                        // a fixed rotation; the projector's rotation is disabled, so the hologram
                        // keeps that orientation.
                        GameObject LRPivot = new GameObject("LunarRecyclerPivot");
                        LRPivot.transform.localPosition = new Vector3(0.1f, -1.0f, 1);
                        LRPivot.transform.localRotation = new Quaternion(0,-0.7071f, -0.7071f, 0);
                        LRPivot.transform.SetParent(purchaserlist[i].gameObject.transform, false);
                        purchaserlist[i].gameObject.AddComponent<HologramProjector>().hologramPivot = LRPivot.transform;
                        purchaserlist[i].gameObject.GetComponent<HologramProjector>().disableHologramRotation = true;
                    }

                    else if (purchaserlist[i].name.Contains("LockedMage"))
                    {
                        if (AlwaysDisplayLockedArti.Value)
                        {
                            // Only the unlockable filter component is destroyed; the locked
                            // survivor object stays in the scene.
                            UnityEngine.Object.Destroy(purchaserlist[i].gameObject.GetComponent<GameObjectUnlockableFilter>());
                        }
                    }
                }

                for (int j = 0; j < genericlist.Length; j++)
                {
                    // Any display-name provider whose name contains Portal gets PortalIcon.
                    if (genericlist[j].name.Contains("Portal"))
                    {
                        genericlist[j].gameObject.AddComponent<PingInfoProvider>().pingIconOverride = PortalIcon;
                    }
                }


                purchaserlist = null;
                genericlist = null;
                GC.Collect();
            }
            else if (SceneInfo.instance.sceneDef.baseSceneName == "moon2")
            {
                highlightlist = UnityEngine.Object.FindObjectsOfType(typeof(Highlight)) as Highlight[];
                for (int i = 0; i < highlightlist.Length; i++)
                {
                    if (highlightlist[i].name.Contains("MoonBatteryDesign") || highlightlist[i].name.Contains("MoonBatteryBlood") || highlightlist[i].name.Contains("MoonBatteryMass") || highlightlist[i].name.Contains("MoonBatterySoul"))
                    {
                        // Batteries and cauldrons already have a PingInfoProvider, so theirs is
                        // updated; the elevator, lunar chest and order shrine get a new one.
                        highlightlist[i].gameObject.GetComponent<PingInfoProvider>().pingIconOverride = CubeIcon;
                    }
                    else if (highlightlist[i].name.Contains("LunarCauldron,"))
                    {
                        highlightlist[i].gameObject.GetComponent<PingInfoProvider>().pingIconOverride = CauldronIcon;
                    }
                    else if (highlightlist[i].name.Equals("MoonElevator"))
                    {
                        highlightlist[i].gameObject.AddComponent<PingInfoProvider>().pingIconOverride = ExclamationIcon;
                    }
                    else if (highlightlist[i].name.Equals("LunarChest"))
                    {
                        highlightlist[i].gameObject.AddComponent<PingInfoProvider>().pingIconOverride = ChestLunarIcon;
                    }
                    else if (highlightlist[i].name.Equals("ShrineRestack"))
                    {
                        highlightlist[i].gameObject.AddComponent<PingInfoProvider>().pingIconOverride = ShrineOrderIcon;
                    }
                }
                highlightlist = null;
                GC.Collect();
            }
            else if (SceneInfo.instance.sceneDef.baseSceneName == "arena")
            {
                // The arena portal is found by its object name, and null safe zones among the
                // purchase interactions get NullVentIcon.
                GameObject.Find("PortalArena").AddComponent<PingInfoProvider>().pingIconOverride = PortalIcon;
                purchaserlist = UnityEngine.Object.FindObjectsOfType(typeof(PurchaseInteraction)) as PurchaseInteraction[];
                for (int i = 0; i < purchaserlist.Length; i++)
                {
                    if (purchaserlist[i].name.Contains("NullSafeZone"))
                    {
                        purchaserlist[i].gameObject.AddComponent<PingInfoProvider>().pingIconOverride = NullVentIcon;
                    }
                }
                purchaserlist = null;
                GC.Collect();
            }
            else if (SceneInfo.instance.sceneDef.baseSceneName == "mysteryspace")
            {
                purchaserlist = UnityEngine.Object.FindObjectsOfType(typeof(PurchaseInteraction)) as PurchaseInteraction[];
                for (int i = 0; i < purchaserlist.Length; i++)
                {
                    if (purchaserlist[i].name.Equals("MSObelisk"))
                    {
                        purchaserlist[i].gameObject.AddComponent<PingInfoProvider>().pingIconOverride = ExclamationIcon;
                    }
                }


                purchaserlist = null;
                GC.Collect();
            }
            else if (SceneInfo.instance.sceneDef.baseSceneName == "artifactworld")
            {
                pickuplist = UnityEngine.Object.FindObjectsOfType(typeof(GenericPickupController)) as GenericPickupController[];
                for (int i = 0; i < pickuplist.Length; i++)
                {
                    // Setpiece pickups get CubeIcon as their ping icon whether or not the outline
                    // option is on.
                    if (pickuplist[i].name.Contains("SetpiecePickup"))
                    {
                        pickuplist[i].gameObject.AddComponent<PingInfoProvider>().pingIconOverride = CubeIcon;
                        if (ArtifactOutline.Value)
                        {
                            // With ArtifactOutline on, the setpiece's existing Highlight takes the
                            // pickup's index, switches to pickup colouring and is turned on.
                            Highlight ARsetpieceHighLight = pickuplist[i].gameObject.GetComponent<Highlight>();//ArtifactRelicSetpieceHighLight
                            ARsetpieceHighLight.pickupIndex = pickuplist[i].pickupIndex;//ARsetpiecePickupIndex
                            ARsetpieceHighLight.highlightColor = Highlight.HighlightColor.pickup;
                            ARsetpieceHighLight.isOn = true;
                        }
                    }
                }
                pickuplist = null;
                GC.Collect();
            }
            ///Primordial Teleporter Code
            if (self.teleporterSpawnCard != null) //This doesn't really have a point but should prevent errors
            {
                // Runs for every scene: when the scene director's teleporter card is the lunar
                // teleporter, the charging indicators switch to the primordial charged icon.
                if (self.teleporterSpawnCard.name == "iscLunarTeleporter")
                {
                    // FindObjectsOfTypeAll also returns inactive objects and loaded assets.
                    // Filtering on the (Clone) suffix Unity gives instantiated copies leaves the
                    // prefab asset unchanged.
                    RoR2.UI.ChargeIndicatorController[] IndicatorArray = UnityEngine.Object.FindObjectsOfTypeAll(typeof(RoR2.UI.ChargeIndicatorController)) as RoR2.UI.ChargeIndicatorController[];
                    for (int i = 0; i < IndicatorArray.Length; i++)
                    {
                        if (IndicatorArray[i].name.Equals("TeleporterChargingPositionIndicator(Clone)"))
                        {
                            IndicatorArray[i].iconSprites[0].sprite = PrimordialTeleporterChargedIcon;
                        }
                    }

                    IndicatorArray = null;
                }
            }
        }



        // Points the Helfire and PercentBurn damage-over-time definitions at the fake buffs
        // BuffColorChanger created. It uses the same config checks, so those fields are never read
        // while null. The private instance method GetDotDef is found by reflection and invoked on
        // a newly constructed DotController, with the DotIndex as its only argument. The returned
        // definition's associatedBuff field is then set through R2API's reflection helper.
        private static void GetDotDef()
        {
            if (HelfireDebuffConfig.Value)
            {
                // Starts from an empty object array and appends the index, giving the one-argument
                // array Invoke needs.
                object[] args = new object[0];
                args = args.Add<object>(DotController.DotIndex.Helfire);
                typeof(DotController).GetMethod("GetDotDef", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(new DotController(), args).SetFieldValue("associatedBuff", FakeHellFire);

            }
            // Same call with PercentBurn, run only when the enemy burn colour option created
            // FakePercentBurn.
            if (EnemyPercentColor.Value != "Disabled")
            {
                object[] args = new object[0];
                args = args.Add<object>(DotController.DotIndex.PercentBurn);
                typeof(DotController).GetMethod("GetDotDef", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(new DotController(), args).SetFieldValue("associatedBuff", FakePercentBurn);
            }
        }
    }
}
