/*
 * Tests cover the logbook entries, model viewer, minion icons, colour changer and yellow elite
 * icons, each inside a fresh game. Helpers load prefabs and defs through Resources and
 * PickupCatalog and turn what they find into short strings, such as name:colour lists, hex colours
 * and icon checks, that the tests compare with expected text. Most tests set up content before
 * Game.Load, so that the changes being checked act on known data. Later builds or runs then show
 * that the changes are made once and are undone or not repeated.
 */
using System;
using System.IO;
using System.Linq;
using RoR2;
using RoR2.UI.LogBook;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

namespace SlightlyFasterInteractables.Tests
{
    // Logbook entries, model viewer, minion icons, colour changer and
    // yellow elite icons, from Awake, the logbook build or the first run start.
    public class LogbookAndColorTests
    {
        /// <summary>
        /// Settings snippets that tests join with one another or with other settings text.
        /// </summary>
        const string Yellow = "[Misc Color Changer]\nYellow Elite Equip = true\n";
        const string Lunar = "[Misc Color Changer]\nYellow Elite Equip for (Perfected Elite Equip) (Both) = true\n";
        /// <summary>
        /// WithNewIcons keeps this order, so the expected strings list bodies in this sequence.
        /// </summary>
        static readonly string[] Minions = { "EngiWalkerTurretBody", "RoboBallRedBuddyBody", "RoboBallGreenBuddyBody", "MissileDroneBody", "BeetleGuardAllyBody", "SquidTurretBody", "TitanGoldBody", "HereticBody" };
        /// <summary>
        /// The bodies that get 256-wide portraits from the model viewer.
        /// </summary>
        static readonly string[] ViewerPortraits = { "ArchWispBody", "AncientWispBody", "HANDBody", "BanditBody" };
        static readonly string[] Aspects = { "AffixBlue", "AffixHaunted", "AffixPoison", "AffixRed", "AffixWhite" };

        static CharacterBody Body(string name) => Resources.Load<GameObject>("prefabs/characterbodies/" + name).GetComponent<CharacterBody>();
        static DeathRewards Rewards(string name) => Resources.Load<GameObject>("prefabs/characterbodies/" + name).GetComponent<DeathRewards>();
        static EquipmentDef Equip(string name) => Resources.Load<EquipmentDef>("equipmentdefs/" + name);
        static PickupDef Pickup(string name) => PickupCatalog.GetPickupDef(PickupCatalog.FindPickupIndex(name));
        /// <summary>
        /// A new icon is recognised as a Texture2D of the given width with point filtering; a null
        /// or other texture fails.
        /// </summary>
        static bool NewIcon(Texture texture, int size) => texture is Texture2D t && t.width == size && t.filterMode == FilterMode.Point;
        static string WithNewIcons() => string.Join(" ", Minions.Where(b => NewIcon(Body(b).portraitIcon, 128)));
        /// <summary>
        /// Each channel is converted to a byte through Color32, so an unset Color prints as
        /// #00000000.
        /// </summary>
        static string Hex(Color c) { Color32 k = c; return $"#{k.r:X2}{k.g:X2}{k.b:X2}{k.a:X2}"; }
        // The logbook's equipment; AffixRed stands for the five vanilla aspects, which Awake loads.
        static string Listed() => string.Join(" ", LogBookController.equipmentEntries.Where(e => e.name == "AffixRed" || !Aspects.Contains(e.name)).Select(e => e.name + ":" + e.colorIndex));

        // What the logbook build reads: Mithrix's log unlock, the Newt and Urchin (named), two
        // aspects, Gold's aspect (droppable here, which the code must leave alone) and a plain equipment.
        static void LogContent()
        {
            // A new UnlockableDef on Mithrix lets the hook below check by reference that other
            // bodies share it.
            Rewards("BrotherBody").logUnlockableDef = ScriptableObject.CreateInstance<UnlockableDef>();
            Body("ShopkeeperBody").baseNameToken = "SHOPKEEPER_BODY_NAME";
            Body("UrchinTurretBody").baseNameToken = "URCHINTURRET_BODY_NAME";
            Equip("AffixRed");
            Equip("AffixLunar");
            // Gold's aspect is made droppable here, and it still lists as Equipment afterwards.
            Equip("AffixGold").canDrop = true;
            Equip("Meteor").canDrop = true;
        }

        // The first build's equipment entries, and whether it lists Twisted Scav.
        static string FirstBuild(string settings)
        {
            // Content is prepared before Game.Load and the build runs after it, so the plug-in
            // acts on the first build.
            LogContent();
            Game.Load(settings);
            LogBookController.BuildStaticData();
            // The TwistedScav suffix shows whether a body entry with the Twisted Scav subtitle was
            // listed.
            return Listed() + (LogBookController.bodyEntries.Any(b => b.nameToken == "SCAVLUNAR_BODY_SUBTITLE") ? " TwistedScav" : "");
        }

        [Fact]
        public void LogbookListsTwistedScavNewtUrchinBatteryAndAspectsInTheFirstBuildThenUndoesThem() => Fresh.Run(() =>
        {
            // Hooked before the plug-in, so it runs as the plug-in's orig and sees the build's state.
            On.RoR2.UI.LogBook.LogBookController.hook_BuildStaticData during = orig =>
            {
                // The build runs first, so this check sees Twisted Scav, the Newt and the Urchin
                // sharing Mithrix's log unlock while the build is under way.
                orig();
                foreach (var body in new[] { "ScavLunar3Body", "ShopkeeperBody", "UrchinTurretBody" })
                    Assert.Same(Rewards("BrotherBody").logUnlockableDef, Rewards(body).logUnlockableDef);
            };
            On.RoR2.UI.LogBook.LogBookController.BuildStaticData += during;
            // Defaults list both aspects in their own colours, add the Volatile Battery and list
            // Twisted Scav.
            Assert.Equal("AffixRed:Equipment AffixLunar:LunarItem AffixGold:Equipment Meteor:Equipment QuestVolatileBattery:Equipment TwistedScav", FirstBuild(""));
            Assert.Contains(LogBookController.bodyEntries, b => b.nameToken == "SHOPKEEPER_BODY_NAME");
            Assert.Contains(LogBookController.bodyEntries, b => b.nameToken == "URCHINTURRET_BODY_NAME");
            // The hook is removed so that the second build below runs without it.
            On.RoR2.UI.LogBook.LogBookController.BuildStaticData -= during;

            // After the first build the name token and the limbo and bazaar log unlocks are back,
            // so the changes last only for that build.
            Assert.Equal("SCAVLUNAR3_BODY_NAME", Body("ScavLunar3Body").baseNameToken);
            Assert.Same(SceneCatalog.GetUnlockableLogFromSceneName("limbo"), Rewards("ScavLunar3Body").logUnlockableDef);
            Assert.Same(SceneCatalog.GetUnlockableLogFromSceneName("bazaar"), Rewards("ShopkeeperBody").logUnlockableDef);
            LogBookController.BuildStaticData();
            // The second build keeps only the droppable entries: the aspects, battery and Twisted
            // Scav are gone.
            Assert.Equal("AffixGold:Equipment Meteor:Equipment", Listed());
            Assert.DoesNotContain(LogBookController.bodyEntries, b => b.nameToken == "SCAVLUNAR_BODY_SUBTITLE");
        });

        [Fact]
        public void LogEntryTogglesAndYellowOptionsChooseWhatTheBuildListsAndInWhichColour()
        {
            // Main off drops the battery and Twisted Scav but keeps the aspects, with Yellow
            // turning AffixRed to BossItem.
            Fresh.Run(() => Assert.Equal("AffixRed:BossItem AffixLunar:LunarItem AffixGold:Equipment Meteor:Equipment",
                FirstBuild("[Config]\nMore log entries (Main) = false\n" + Yellow)));
            // Aspects off drops both aspects and keeps the rest.
            Fresh.Run(() => Assert.Equal("AffixGold:Equipment Meteor:Equipment QuestVolatileBattery:Equipment TwistedScav",
                FirstBuild("[Config]\nMore log entries (Aspects) = false\n")));
            // Yellow and Lunar together also turn AffixLunar to BossItem.
            Fresh.Run(() => Assert.Equal("AffixRed:BossItem AffixLunar:BossItem AffixGold:Equipment Meteor:Equipment QuestVolatileBattery:Equipment TwistedScav",
                FirstBuild(Yellow + Lunar)));
            // The Lunar option alone changes nothing in the listing.
            Fresh.Run(() => Assert.Equal("AffixRed:Equipment AffixLunar:LunarItem AffixGold:Equipment Meteor:Equipment QuestVolatileBattery:Equipment TwistedScav",
                FirstBuild(Lunar)));
        }

        [Fact]
        public void ModelViewerGivesFourPortraitsAndTheBeetleLogUnlockToEveryBodyItLists() => Fresh.Run(() =>
        {
            // Beetle's log unlock marks every body the viewer changes.
            var beetleLog = Rewards("BeetleBody").logUnlockableDef = ScriptableObject.CreateInstance<UnlockableDef>();
            Game.Load("[Testing]\nSort of Model Viewer = true\n");
            Assert.All(ViewerPortraits, b => Assert.True(NewIcon(Body(b).portraitIcon, 256), b));
            // The Beetle and the 28 bodies the viewer lists, each once.
            var unlocked = Object.FindObjectsOfTypeAll(typeof(DeathRewards)).Cast<DeathRewards>().Where(d => d.logUnlockableDef == beetleLog);
            // 29 distinct names are the Beetle plus 28 listed bodies, each counted once even if it
            // appears more than once.
            Assert.Equal(29, unlocked.Select(d => d.name).Distinct().Count());
        });

        [Fact]
        public void MinionIconsFollowTheirSevenTogglesThreeAtAwakeAndFourAtTheLogbookBuild()
        {
            Fresh.Run(() =>
            {
                Game.Load();
                // With defaults, three toggles act at Awake and cover four bodies, because the
                // Empathy Core setting covers both RoboBall buddies.
                Assert.Equal("EngiWalkerTurretBody RoboBallRedBuddyBody RoboBallGreenBuddyBody MissileDroneBody", WithNewIcons());
                LogBookController.BuildStaticData();
                // The build adds the Beetle Guard and Squid Turret; Aurelionite and Heretic stay
                // off by default.
                Assert.Equal("EngiWalkerTurretBody RoboBallRedBuddyBody RoboBallGreenBuddyBody MissileDroneBody BeetleGuardAllyBody SquidTurretBody", WithNewIcons());
            });
            Fresh.Run(() =>
            {
                Game.Load("[Minion Icons]\nUnique Icon for Engis Walker Turrets = false\nUnique Icon for Empathy Core Probes = false\nUpdated Icon for Beetle Guard Ally = false\n" +
                    "Updated Icon for Aurelionite = true\nUpdated Icon for Squid Turret = false\nUpdated Icon for Heretic = true\nUpdated Icon for Missile Drone = false\n");
                // With all three Awake toggles off, no icon changes before the build.
                Assert.Equal("", WithNewIcons());
                LogBookController.BuildStaticData();
                // Only the two toggles set to true act at the build.
                Assert.Equal("TitanGoldBody HereticBody", WithNewIcons());
            });
        }

        // The pickups the colour changer reads: two aspects (one lunar), a lunar, a boss and a
        // plain equipment; then the first run with the given colour settings.
        static void FirstRunWithColors(string settings)
        {
            Equip("AffixRed");
            // Flags are set before Game.Load, since the colour changer reads them on the first run
            // start.
            Equip("AffixLunar").isLunar = true;
            Equip("CrippleWard").isLunar = true;
            Equip("BossEquipment").isBoss = true;
            Equip("Meteor");
            Game.Load("[Misc Color Changer]\nChange colors = true\n" + settings);
            Game.StartRun();
        }

        // Equipment colour and boss flag; pickup colours, boss and lunar flags and droplet.
        static string Shown(string equipment)
        {
            var e = Equip(equipment);
            var p = Pickup("EquipmentIndex." + equipment);
            return $"{e.colorIndex} {e.isBoss} {Hex(p.baseColor)} {Hex(p.darkColor)} {p.isBoss} {p.isLunar} {p.dropletDisplayPrefab.name}";
        }

        [Fact]
        public void ColorChangerRecolorsCoinAspectsLunarAndBossPickupsOnTheFirstRunOnly() => Fresh.Run(() =>
        {
            FirstRunWithColors("");
            // With no colour given, the coin takes #C6ADFA.
            Assert.Equal("#C6ADFAFF", Hex(Pickup("LunarCoin.Coin0").baseColor));
            // AffixRed keeps its Equipment colour index but its def becomes a boss with a yellow
            // colour; its pickup is not flagged boss.
            Assert.Equal("Equipment True #FFC814FF #FFC814FF False False EquipmentIndex.AffixRed", Shown("AffixRed"));
            // AffixLunar takes lunar colours and the lunar droplet.
            Assert.Equal("LunarItem False #DEDEDEFF #DEDEDEFF False True ItemIndex.LunarDagger", Shown("AffixLunar"));
            Assert.Equal("Equipment False #76A2FFFF #76A2FFFF False True ItemIndex.LunarDagger", Shown("CrippleWard"));
            // A boss equipment gets the Knurl droplet but keeps its unset colours.
            Assert.Equal("Equipment True #00000000 #00000000 False False ItemIndex.Knurl", Shown("BossEquipment"));
            // A plain equipment is left as it is.
            Assert.Equal("Equipment False #00000000 #00000000 False False EquipmentIndex.Meteor", Shown("Meteor"));

            // The hook has removed itself: the second run does not reach it.
            Object.Destroy(Run.instance.gameObject);
            // The colour changer's log line is what shows whether the hook ran on the second run.
            var was = Console.Out;
            var output = new StringWriter();
            Console.SetOut(output);
            try { Game.StartRun(); } finally { Console.SetOut(was); }
            Assert.DoesNotContain("Changing Colors", output.ToString());
        });

        [Fact]
        public void ColorChangerFollowsTheYellowLunarAndDropletOptionsAndKeepsTheVanillaColorForOneThatDoesNotParse()
        {
            Fresh.Run(() =>
            {
                FirstRunWithColors(Yellow + Lunar);
                // With Yellow and Lunar, AffixRed becomes a boss pickup with the Knurl droplet.
                Assert.Equal("BossItem True #FFC814FF #FFC814FF True False ItemIndex.Knurl", Shown("AffixRed"));
                // AffixLunar becomes a boss too and keeps its lunar flag.
                Assert.Equal("BossItem True #DEDEDEFF #DEDEDEFF True True ItemIndex.Knurl", Shown("AffixLunar"));
            });
            Fresh.Run(() =>
            {
                FirstRunWithColors(Yellow);
                // Yellow without Lunar flags the AffixLunar pickup as boss but keeps its lunar
                // index and droplet.
                Assert.Equal("LunarItem False #DEDEDEFF #DEDEDEFF True True ItemIndex.LunarDagger", Shown("AffixLunar"));
            });
            Fresh.Run(() =>
            {
                FirstRunWithColors(Lunar);
                // Lunar without Yellow does nothing.
                Assert.Equal("LunarItem False #DEDEDEFF #DEDEDEFF False True ItemIndex.LunarDagger", Shown("AffixLunar"));
            });
            Fresh.Run(() =>
            {
                // This coin colour is one the plug-in does not parse, so the coin keeps #307FFFFF;
                // with droplets off, each pickup keeps its own droplet.
                FirstRunWithColors("Update Orb Droplet Color = false\nLunar Coin Color = C6ADFA\n" + Yellow);
                Assert.Equal("#307FFFFF", Hex(Pickup("LunarCoin.Coin0").baseColor));
                Assert.All(new[] { "AffixRed", "AffixLunar", "CrippleWard", "BossEquipment" }, e => Assert.EndsWith(" EquipmentIndex." + e, Shown(e)));
            });
        }

        [Fact]
        public void YellowEliteTextureGivesFiveAspectIconsAndAffixLunarsOnlyWithItsOption()
        {
            Fresh.Run(() =>
            {
                Game.Load("[Misc Color Changer]\nYellow Elite Equip (Texture) = true\n");
                // All five aspects get 128-wide point-filtered icons, but AffixLunar gets none
                // without its option.
                Assert.All(Aspects, a => Assert.True(NewIcon(Equip(a).pickupIconSprite.texture, 128), a));
                Assert.Null(Equip("AffixLunar").pickupIconSprite);
            });
            Fresh.Run(() =>
            {
                Game.Load("[Misc Color Changer]\nYellow Elite Equip (Texture) = true\n" + Lunar);
                Assert.True(NewIcon(Equip("AffixLunar").pickupIconSprite.texture, 128));
            });
        }

        [Fact]
        public void WithTheirSwitchesOffModelViewerYellowIconsAndColorChangerChangeNothing() => Fresh.Run(() =>
        {
            // Only the Lunar option is set and every main switch is left at its default, so after
            // a build and a run nothing changes.
            Game.Load(Lunar);
            LogBookController.BuildStaticData();
            Game.StartRun();
            Assert.All(ViewerPortraits, b => Assert.Null(Body(b).portraitIcon));
            Assert.All(Aspects.Append("AffixLunar"), a => Assert.Null(Equip(a).pickupIconSprite));
            Assert.Equal("#00000000", Hex(Pickup("LunarCoin.Coin0").baseColor));
        });
    }
}
