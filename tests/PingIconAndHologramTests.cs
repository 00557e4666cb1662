/*
 * Checks the ping icons, hologram pivots and scene-start changes that the
 * SlightlyFasterInteractables code applies to game prefabs and scene objects. Each test runs
 * inside Fresh.Run, loads settings through Game.Load as INI-style text, and then reads the results
 * back from prefabs or from objects built by hand. Scene-specific changes are triggered by
 * StartScene, which builds a SceneInfo and a SceneDirector and calls Start. Objects made earlier
 * in a test stay alive across later StartScene calls, so the tests also check that each scene's
 * handling touches only objects with the names it expects.
 */
using System;
using System.IO;
using System.Linq;
using EntityStates.Missions.Arena.NullWard;
using RoR2;
using RoR2.Hologram;
using RoR2.UI;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;
using P = SlightlyFasterInteractables.SlightlyFasterInteractables;

namespace SlightlyFasterInteractables.Tests
{
    // Ping icons, scene ping icons, the Void cell indicator, holograms.
    public class PingIconAndHologramTests
    {
        // The icon the game reads: the first PingInfoProvider's; null when there is none.
        static Sprite Icon(GameObject g) => g.GetComponents<PingInfoProvider>().FirstOrDefault()?.pingIconOverride;
        /// <summary>
        /// Prefab paths are relative to Prefabs/networkedobjects/, so "chest/GoldChest" loads
        /// "Prefabs/networkedobjects/chest/GoldChest".
        /// </summary>
        static Sprite Icon(string prefab) => Icon(Resources.Load<GameObject>("Prefabs/networkedobjects/" + prefab));

        /// <summary>
        /// Creates a bare object whose name matches the scene object the code under test looks for.
        /// It adds one component so that lookups by component type can find it.
        /// </summary>
        static GameObject Place<T>(string name) where T : Component, new()
        {
            var g = new GameObject(name);
            g.AddComponent<T>();
            return g;
        }

        /// <summary>
        /// Creates new SceneInfo and SceneDirector objects on every call, and earlier ones are not
        /// removed. The scene definition is looked up by base scene name. A teleporter card is set
        /// only when a name is passed, and calling Start directly is what triggers the scene-start
        /// handling.
        /// </summary>
        static void StartScene(string scene, string teleporterCard = null)
        {
            new GameObject("SceneInfo").AddComponent<SceneInfo>().sceneDef = SceneCatalog.GetSceneDefFromSceneName(scene);
            var director = new GameObject("SceneDirector").AddComponent<SceneDirector>();
            if (teleporterCard != null) director.teleporterSpawnCard = Resources.Load<InteractableSpawnCard>("spawncards/" + teleporterCard);
            director.Start();
        }

        /// <summary>
        /// With default settings, each listed prefab carries its dedicated icon. The eleven other
        /// prefabs each get a non-null icon, and no two share one.
        /// </summary>
        [Fact]
        public void PingIconsOnThePrefabsAtAwake() => Fresh.Run(() =>
        {
            Game.Load();
            Assert.Equal(P.SeerIcon, Icon("SeerStation"));
            Assert.Equal(P.CauldronIcon, Icon("LunarCauldron, WhiteToGreen"));
            Assert.Equal(P.ChestLunarIcon, Icon("chest/LunarChest"));
            Assert.Equal(P.LegendaryChestIcon, Icon("chest/GoldChest"));
            Assert.Equal(P.TimedChestIcon, Icon("TimedChest"));
            Assert.Equal(P.NullVentIcon, Icon("NullSafeWard"));
            Assert.Equal(P.PortalIcon, Icon("PortalArena"));
            Assert.Equal(P.CubeIcon, Icon("MoonBatterySoul"));
            Assert.Equal(P.PrimordialTeleporterIcon, Icon("teleporters/LunarTeleporter Variant"));
            var own = new[] { "shrines/ShrineCleanse", "Lockbox", "chest/Scrapper", "chest/Chest2", "chest/CasinoChest", "brokendrones/Drone2Broken",
                "brokendrones/EmergencyDroneBroken", "chest/Duplicator", "chest/DuplicatorLarge", "shrines/ShrineChance", "chest/CategoryChestDamage" }.Select(Icon).ToList();
            Assert.DoesNotContain(null, own);
            // A count of distinct icons equal to the list length means no two of the eleven
            // prefabs share a sprite.
            Assert.Equal(own.Count, own.Distinct().Count());
            // By default these three chest icons differ from the plain chest icon. Compare the
            // assertion further down, where turning the toggles off folds two of them into it.
            Assert.DoesNotContain(P.ChestIcon, new[] { P.ChestLunarIcon, P.LegendaryChestIcon, P.TimedChestIcon });
            Assert.NotEqual(P.ShrineIcon, P.ShrineOrderIcon);
        });

        /// <summary>
        /// Four separate runs, each with its own settings, because icons are applied once when the
        /// settings load.
        /// </summary>
        [Fact]
        public void PingIconTogglesOffGiveTheFallbacksAndTheMainSwitchOffGivesNone()
        {
            Fresh.Run(() =>
            {
                // The prefab's first sprite is set to a known texture before loading. This lets
                // the last assertion tie the charged icon to that sprite when the unique
                // primordial icon is turned off.
                var charging = Resources.Load<GameObject>("Prefabs/PositionIndicators/TeleporterChargingPositionIndicator").GetComponent<ChargeIndicatorController>();
                charging.iconSprites[0].sprite = Resources.Load<Sprite>("textures/miscicons/texTeleporterChargingIcon");
                Game.Load("[Icons - Chests]\nChests - Misc = false\nChests - Legendary = false\nChests - Casino = false\n[Icons - Shrines]\nShrines - Rest = false\n" +
                    "[Icons - Drones]\nDrones - Emergency = false\n[Icons - Misc]\nPrinters - Specific = false\nScrapper = false\nVoid Fields Cell Vent = false\n" +
                    "Primordial Teleporter Unique Icon = false\n");
                // When a specific toggle is off, the object falls back to its broader icon. The
                // casino chest takes the large chest's icon, the emergency drone takes the drone
                // icon, and each printer variant takes the basic printer icon.
                Assert.Equal(Icon("chest/Chest2"), Icon("chest/CasinoChest"));
                Assert.Equal(Icon("brokendrones/Drone2Broken"), Icon("brokendrones/EmergencyDroneBroken"));
                foreach (var printer in new[] { "Large", "Military", "Wild" })
                    Assert.Equal(Icon("chest/Duplicator"), Icon("chest/Duplicator" + printer));
                // These objects lose their icon entirely instead of falling back. Meanwhile the
                // lunar and legendary icon fields themselves collapse to the chest icon, and the
                // shrine-order icon collapses to the shrine icon.
                Assert.Null(Icon("chest/LunarChest"));
                Assert.Null(Icon("chest/GoldChest"));
                Assert.Null(Icon("chest/Scrapper"));
                Assert.Null(Icon("shrines/ShrineChance"));
                Assert.Equal(new[] { P.ChestIcon, P.ChestIcon, P.ShrineIcon }, new[] { P.ChestLunarIcon, P.LegendaryChestIcon, P.ShrineOrderIcon });
                // The void cell vent and the primordial teleporter fall back to base-game
                // textures, not to no icon.
                Assert.Equal(Resources.Load<Sprite>("textures/miscicons/texAttackIcon"), Icon("NullSafeWard"));
                Assert.Equal(Resources.Load<Sprite>("textures/miscicons/texTeleporterIconOutlined"), Icon("teleporters/LunarTeleporterProngs"));
                Assert.Equal(charging.iconSprites[0].sprite, P.PrimordialTeleporterChargedIcon);
            });
            Fresh.Run(() =>
            {
                // The casino chest's fallback is the large chest icon, and that is also off here,
                // so the casino chest ends with none. The emergency drone keeps an icon because
                // only the main drone toggle is off. The timed chest shows the chest icon in this
                // setup.
                Game.Load("[Icons - Chests]\nChests - Large = false\nChests - Casino = false\n[Icons - Drones]\nDrones - Main = false\n");
                Assert.Null(Icon("chest/CasinoChest"));
                Assert.Null(Icon("brokendrones/Drone2Broken"));
                Assert.NotNull(Icon("brokendrones/EmergencyDroneBroken"));
                Assert.Equal(P.ChestIcon, Icon("TimedChest"));
            });
            Fresh.Run(() =>
            {
                // When both drone toggles are off, the emergency drone has nothing left to fall
                // back on.
                Game.Load("[Icons - Drones]\nDrones - Main = false\nDrones - Emergency = false\n");
                Assert.Null(Icon("brokendrones/EmergencyDroneBroken"));
            });
            Fresh.Run(() =>
            {
                // With the main switch off, prefabs get no icons, and scene-start handling does
                // not add one to the goolake pressure plate either.
                Game.Load("[Config]\nEnable/Disable Ping Icons = false\n");
                Assert.Null(Icon("shrines/ShrineCleanse"));
                Assert.Null(Icon("chest/Duplicator"));
                var plate = Place<DummyPingableInteraction>("GLPressurePlate");
                StartScene("goolake");
                Assert.Null(Icon(plate));
            });
        }

        /// <summary>
        /// Walks through several scenes in one run. Each StartScene must change only its own
        /// scene's named objects, even though objects from earlier scenes are still present.
        /// </summary>
        [Fact]
        public void SceneDirectorStartGivesEachNamedScenesObjectsTheirIconsArtifactOutlineOff() => Fresh.Run(() =>
        {
            Game.Load();
            var plate = Place<DummyPingableInteraction>("GLPressurePlate (3)");
            var notPlate = Place<DummyPingableInteraction>("Rock");
            // The pressure plate is left alone on golemplains and gets its icon only on goolake. A
            // name with a suffix such as " (3)" still matches, and the unrelated "Rock" stays
            // without an icon.
            StartScene("golemplains");
            Assert.Null(Icon(plate));
            StartScene("goolake");
            Assert.Equal(P.ExclamationIcon, Icon(plate));
            Assert.Null(Icon(notPlate));

            // This object has no components, yet it ends up with an icon, so the skymeadow
            // handling must add the ping provider itself.
            var dialer = new GameObject("PortalDialer");
            StartScene("skymeadow");
            Assert.Equal(P.ExclamationIcon, Icon(dialer));

            var fan = Place<GenericDisplayNameProvider>("HumanFan (1)");
            var timed = Place<GenericDisplayNameProvider>("TimedChest");
            StartScene("frozenwall");
            Assert.Equal(new[] { P.ExclamationIcon, P.TimedChestIcon }, new[] { Icon(fan), Icon(timed) });

            // On foggyswamp the unlockable filter is removed from the object rather than disabled.
            var filtered = Place<GameObjectUnlockableFilter>("VoidlingFilter");
            StartScene("foggyswamp");
            Assert.Null(filtered.GetComponent<GameObjectUnlockableFilter>());

            // On dampcavesimple the Rex unlock object also gets a hologram projector. Its pivot is
            // a new child named BrokenRexHoloPivot at local (0.8, 4, -0.2).
            var rex = Place<PurchaseInteraction>("TreebotUnlockInteractable");
            var gold = Place<PurchaseInteraction>("GoldChest");
            StartScene("dampcavesimple");
            Assert.Equal(new[] { P.ExclamationIcon, P.LegendaryChestIcon }, new[] { Icon(rex), Icon(gold) });
            var rexPivot = rex.GetComponent<HologramProjector>().hologramPivot;
            Assert.Equal(("BrokenRexHoloPivot", rex.transform, new Vector3(0.8f, 4f, -0.2f)), (rexPivot.name, rexPivot.parent, rexPivot.localPosition));

            // The dampcavesimple gold chest is still alive here, and rootjungle gives this second
            // one the same legendary icon.
            var jungleGold = Place<PurchaseInteraction>("GoldChest");
            StartScene("rootjungle");
            Assert.Equal(P.LegendaryChestIcon, Icon(jungleGold));

            // The battery and the cauldron already carry an empty ping provider. Icon reads only
            // the first one, so these assertions pass only if the moon handling fills in the
            // existing provider rather than adding a second.
            var battery = Place<Highlight>("MoonBatteryMass");
            var cauldron = Place<Highlight>("LunarCauldron, GreenToRed Variant");
            battery.AddComponent<PingInfoProvider>();
            cauldron.AddComponent<PingInfoProvider>();
            var moon = new[] { battery, cauldron, Place<Highlight>("MoonElevator"), Place<Highlight>("LunarChest"), Place<Highlight>("ShrineRestack") };
            StartScene("moon2");
            Assert.Equal(new[] { P.CubeIcon, P.CauldronIcon, P.ExclamationIcon, P.ChestLunarIcon, P.ShrineOrderIcon }, moon.Select(Icon));

            // Arena objects are matched by name, including the suffixed "NullSafeZone (2)".
            var arenaPortal = new GameObject("PortalArena");
            var vent = Place<PurchaseInteraction>("NullSafeZone (2)");
            StartScene("arena");
            Assert.Equal(new[] { P.PortalIcon, P.NullVentIcon }, new[] { Icon(arenaPortal), Icon(vent) });

            var obelisk = Place<PurchaseInteraction>("MSObelisk");
            StartScene("mysteryspace");
            Assert.Equal(P.ExclamationIcon, Icon(obelisk));

            // The artifactworld pickup gets the cube icon. With the artifact outline setting at
            // its default, its highlight stays off.
            var pickup = Place<GenericPickupController>("SetpiecePickup");
            var highlight = pickup.AddComponent<Highlight>();
            StartScene("artifactworld");
            Assert.Equal(P.CubeIcon, Icon(pickup));
            Assert.False(highlight.isOn);
        });

        /// <summary>
        /// The first run uses 10 cleared stages with the Locked Artificer toggle on. The second
        /// uses 3 cleared stages with defaults.
        /// </summary>
        [Fact]
        public void BazaarSeerPointsAtMoonOnlyOnALoopStageAndLockedArtificerFollowsItsToggle()
        {
            Fresh.Run(() =>
            {
                Game.Load("[Misc Tweaks]\nAlways display Locked Artificer = true\n");
                // With 10 cleared stages, only the seer named exactly "SeerStation" is retargeted
                // to moon2. "SeerStation (1)" keeps goolake, but both still get the seer icon.
                Game.StartRun().NetworkstageClearCount = 10;
                var seers = new[] { Place<PurchaseInteraction>("SeerStation"), Place<PurchaseInteraction>("SeerStation (1)") };
                foreach (var seer in seers) seer.AddComponent<SeerStationController>().targetScene = SceneCatalog.GetSceneDefFromSceneName("goolake");
                var cauldron = Place<PurchaseInteraction>("LunarCauldron, RedToWhite Variant");
                cauldron.AddComponent<PingInfoProvider>();
                var shop = Place<PurchaseInteraction>("LunarShopTerminal (4)");
                var recycler = Place<PurchaseInteraction>("LunarRecycler");
                var mage = Place<PurchaseInteraction>("LockedMage");
                mage.AddComponent<GameObjectUnlockableFilter>();
                var portal = Place<GenericDisplayNameProvider>("PortalShop");
                StartScene("bazaar");
                Assert.Equal(new[] { "moon2", "goolake" }, seers.Select(s => s.GetComponent<SeerStationController>().targetScene.baseSceneName));
                Assert.Equal(new[] { P.SeerIcon, P.SeerIcon, P.CauldronIcon, P.ChestLunarIcon, P.PortalIcon }, new[] { seers[0], seers[1], cauldron, shop, portal }.Select(Icon));
                // The lunar recycler gets a projector with hologram rotation disabled. Its pivot
                // is a new child named LunarRecyclerPivot at local (0.1, -1, 1).
                var projector = recycler.GetComponent<HologramProjector>();
                Assert.True(projector.disableHologramRotation);
                Assert.Equal(("LunarRecyclerPivot", recycler.transform, new Vector3(0.1f, -1f, 1f)), (projector.hologramPivot.name, projector.hologramPivot.parent, projector.hologramPivot.localPosition));
                // With the Locked Artificer toggle on, the unlock filter is removed so the object
                // always shows.
                Assert.Null(mage.GetComponent<GameObjectUnlockableFilter>());
            });
            Fresh.Run(() =>
            {
                Game.Load();
                // With 3 cleared stages the seer's target is left untouched (still null), yet the
                // icon is applied anyway. With default settings the Locked Artificer filter stays.
                Game.StartRun().NetworkstageClearCount = 3;
                var seer = Place<PurchaseInteraction>("SeerStation");
                seer.AddComponent<SeerStationController>();
                var mage = Place<PurchaseInteraction>("LockedMage");
                mage.AddComponent<GameObjectUnlockableFilter>();
                StartScene("bazaar");
                Assert.Null(seer.GetComponent<SeerStationController>().targetScene);
                Assert.Equal(P.SeerIcon, Icon(seer));
                Assert.NotNull(mage.GetComponent<GameObjectUnlockableFilter>());
            });
        }

        /// <summary>
        /// The first StartScene runs with no holder object present at all. After that, each case
        /// builds four statues under the holder and then starts the scene again.
        /// </summary>
        [Fact]
        public void BlackbeachActivatesTheSecondStatueOnlyOnceThreeAreInactive() => Fresh.Run(() =>
        {
            Game.Load();
            StartScene("blackbeach");
            // Pattern one leaves three statues inactive, so the second statue is switched on.
            // Pattern two has the fourth statue active, so the second stays off. Either way, the
            // third and fourth statues keep their state.
            foreach (var (active, expected) in new[] { (new[] { true, false, false, false }, true), (new[] { true, false, false, true }, false) })
            {
                var holder = new GameObject("HOLDER: Preplaced Objects");
                var statues = active.Select(a => Place<UnlockableGranter>("PortalStatue")).ToArray();
                for (int i = 0; i < statues.Length; i++)
                {
                    statues[i].transform.SetParent(holder.transform, false);
                    statues[i].SetActive(active[i]);
                }
                StartScene("blackbeach");
                Assert.Equal(expected, statues[1].activeSelf);
                Assert.Equal(active.Skip(2), statues.Skip(2).Select(s => s.activeSelf));
                // The holder is destroyed so the second case does not find the first case's
                // statues.
                Object.Destroy(holder);
            }
        });

        [Fact]
        public void ArtifactOutlineOnLightsTheArtifactworldPickup() => Fresh.Run(() =>
        {
            // With the separate artifact outline turned on, the pickup's highlight copies its
            // pickup index (7 here), uses the pickup color, and turns on.
            Game.Load("[Misc Color Changer]\nArtifact Outline (seperate) = true\n");
            var pickup = Place<GenericPickupController>("SetpiecePickup");
            pickup.GetComponent<GenericPickupController>().pickupIndex = new PickupIndex { value = 7 };
            var highlight = pickup.AddComponent<Highlight>();
            StartScene("artifactworld");
            Assert.Equal(P.CubeIcon, Icon(pickup));
            Assert.Equal((7, Highlight.HighlightColor.pickup, true), (highlight.pickupIndex.value, highlight.highlightColor, highlight.isOn));
        });

        /// <summary>
        /// Only an instance already in the scene changes, and only when the director's teleporter
        /// card is the lunar one. The prefab's sprite stays null.
        /// </summary>
        [Fact]
        public void OnlyALunarTeleporterCardGivesTheLiveChargingIndicatorTheChargedIcon() => Fresh.Run(() =>
        {
            Game.Load();
            var prefab = Resources.Load<GameObject>("Prefabs/PositionIndicators/TeleporterChargingPositionIndicator");
            prefab.GetComponent<ChargeIndicatorController>();
            var live = Object.Instantiate(prefab, new Vector3(), Quaternion.identity).GetComponent<ChargeIndicatorController>();
            // Neither a missing card nor the normal teleporter card sets the charged icon.
            StartScene("golemplains");
            StartScene("golemplains", "iscTeleporter");
            Assert.Null(live.iconSprites[0].sprite);
            StartScene("golemplains", "iscLunarTeleporter");
            Assert.Equal(P.PrimordialTeleporterChargedIcon, live.iconSprites[0].sprite);
            Assert.Null(prefab.GetComponent<ChargeIndicatorController>().iconSprites[0].sprite);
        });

        /// <summary>
        /// Two full charge cycles in a row show that a fresh indicator is spawned each time and is
        /// removed on completion.
        /// </summary>
        [Fact]
        public void NullWardChargeSpawnsTheCellIndicatorAndItsCompletionDestroysIt()
        {
            Fresh.Run(() =>
            {
                Game.Load();
                var ward = Place<EntityStateMachine>("NullSafeZone");
                var zone = ward.AddComponent<HoldoutZoneController>();
                // Console output is captured to count the destroy messages. It is restored in
                // finally so a failed assertion does not leave Console redirected.
                var stdout = Console.Out;
                var log = new StringWriter();
                Console.SetOut(log);
                try
                {
                    for (int charge = 0; charge < 2; charge++)
                    {
                        // Entering the Active state spawns the indicator, which targets the ward
                        // and is tied to its holdout zone.
                        new Active { outer = ward.GetComponent<EntityStateMachine>() }.OnEnter();
                        var indicator = GameObject.Find("NullCellPositionIndicator");
                        Assert.Equal(ward.transform, indicator.GetComponent<PositionIndicator>().targetTransform);
                        var controller = indicator.GetComponent<ChargeIndicatorController>();
                        Assert.Equal((zone, P.NullVentIcon), (controller.holdoutZoneController, controller.iconSprites[0].sprite));
                        Assert.Equal((new Color(0.915f, 0.807f, 0.915f), new Color(1f, 1f, 1f)), (controller.spriteBaseColor, controller.textChargingColor));
                        // Entering the Complete state must remove the indicator before the next
                        // cycle looks it up by name.
                        new Complete { outer = ward.GetComponent<EntityStateMachine>() }.OnEnter();
                        Assert.Null(GameObject.Find("NullCellPositionIndicator"));
                    }
                }
                finally { Console.SetOut(stdout); }
                // Splitting on the message gives one more piece than there are matches. Two
                // destroy messages give three pieces, so the count is 2.
                Assert.Equal(2, log.ToString().Split("Destroy NullCell Indicator").Length - 1);
            });
            Fresh.Run(() =>
            {
                // With the vent icon toggle off, the cell indicator falls back to the base attack
                // texture.
                Game.Load("[Icons - Misc]\nVoid Fields Cell Vent = false\n");
                new Active { outer = Place<EntityStateMachine>("NullSafeZone").GetComponent<EntityStateMachine>() }.OnEnter();
                var controller = GameObject.Find("NullCellPositionIndicator").GetComponent<ChargeIndicatorController>();
                Assert.Equal(Resources.Load<Sprite>("textures/miscicons/texAttackIcon"), controller.iconSprites[0].sprite);
            });
        }

        /// <summary>
        /// The children are added before Game.Load because loading is what moves them. Child 0 goes
        /// to (0, 0.51, 0) and child 1 to (0, 0.75, -1.65), and child 1 becomes the pivot. Child 2
        /// keeps the (5, 5, 5) set here.
        /// </summary>
        [Fact]
        public void CleansingPoolHologramMovesTwoChildrenAndTheLockboxKeepsOnePivotOverScenes() => Fresh.Run(() =>
        {
            var pool = Resources.Load<GameObject>("Prefabs/networkedobjects/shrines/ShrineCleanse");
            for (int i = 0; i < 3; i++) new GameObject("Part" + i).transform.SetParent(pool.transform, false);
            pool.transform.GetChild(2).localPosition = new Vector3(5f, 5f, 5f);
            Game.Load();
            var projector = pool.GetComponent<HologramProjector>();
            Assert.True(projector.disableHologramRotation);
            Assert.Equal(pool.transform.GetChild(1), projector.hologramPivot);
            Assert.Equal(new[] { new Vector3(0f, 0.51f, 0f), new Vector3(0f, 0.75f, -1.65f), new Vector3(5f, 5f, 5f) },
                pool.transform.Cast<Transform>().Select(t => t.localPosition));

            var lockbox = Resources.Load<GameObject>("Prefabs/networkedobjects/Lockbox");
            // A SceneDirector is added twice without calling Start. After each one the lockbox
            // still has exactly one pivot named LockboxHoloPivot at (0, 2, 0) and exactly one
            // projector using it, so repeated handling does not duplicate them.
            for (int scene = 1; scene <= 2; scene++)
            {
                new GameObject("SceneDirector").AddComponent<SceneDirector>();
                var pivots = lockbox.transform.Cast<Transform>().Where(t => t.name == "LockboxHoloPivot").ToList();
                Assert.Equal(new Vector3(0f, 2f, 0f), pivots.Single().localPosition);
                Assert.Equal(pivots.Single(), lockbox.GetComponents<HologramProjector>().Single().hologramPivot);
            }
        });
    }
}
