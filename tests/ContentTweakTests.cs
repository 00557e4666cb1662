/*
 * Checks content edits made at load by reading back prefabs, definitions and language strings
 * after Game.Load with chosen settings. Many tests first change a stock asset, then load, so the
 * asserts tell which settings overwrite a value and which leave it alone. Purchases, run starts,
 * pickup grants and state entries go through the game's own components, so each hook is reached
 * the way play would reach it. Settings that need separate configurations run in separate
 * Fresh.Run blocks within one test.
 */
using System;
using System.IO;
using System.Linq;
using EntityStates.GlobalSkills.LunarDetonator;
using RoR2;
using RoR2.CharacterAI;
using UnityEngine;
using UnityEngine.Networking;
using Xunit;
using Object = UnityEngine.Object;

namespace SlightlyFasterInteractables.Tests
{
    // Printer models, names, prices, keys, microbots, pearls, scavs,
    // drone, sound.
    public class ContentTweakTests
    {
        /// <summary>
        /// The order is the index used everywhere here: 0 to 3 match the White, Green, Red and
        /// Yellow toggles and the bundle models built in the first test.
        /// </summary>
        static readonly string[] Printers = { "Duplicator", "DuplicatorLarge", "DuplicatorMilitary", "DuplicatorWild" };

        /// <summary>
        /// FindChild only looks at direct children of the prefab root.
        /// </summary>
        static Transform PrinterModel(int printer) =>
            Resources.Load<GameObject>("Prefabs/networkedobjects/chest/" + Printers[printer]).transform.FindChild("mdlDuplicator");

        /// <summary>
        /// Takes one flag per printer in Printers order and checks that the printer's animator uses
        /// the old controller exactly when its flag is set; fewer than four flags would throw.
        /// </summary>
        static void AssertOldModels(params bool[] swapped)
        {
            for (int k = 0; k < 4; k++)
                Assert.Equal(swapped[k], PrinterModel(k).GetComponent<Animator>().runtimeAnimatorController == SlightlyFasterInteractables.OldAnimControll);
        }

        static CharacterBody Body(string name) => Resources.Load<GameObject>("prefabs/characterbodies/" + name).GetComponent<CharacterBody>();

        static PurchaseInteraction Price(string prefab) => Resources.Load<GameObject>("Prefabs/networkedobjects/" + prefab).GetComponent<PurchaseInteraction>();

        static ItemDef Item(string name) => Resources.Load<ItemDef>("itemdefs/" + name);

        // A purchase of the given cost by a new player; returns the consumed keys it gets.
        static int ConsumedKeysAfterPurchase(CostTypeIndex costType, int cost)
        {
            // The Interactor is added to the buyer, so the purchase finds the body on the same
            // object and puts the keys in its inventory.
            var buyer = new GameObject("Player");
            var body = buyer.AddComponent<CharacterBody>();
            var shop = new GameObject("Lockbox").AddComponent<PurchaseInteraction>();
            shop.costType = costType;
            shop.cost = cost;
            shop.OnInteractionBegin(buyer.AddComponent<Interactor>());
            // Single throws unless exactly one TreasureCacheConsumed item is registered, so this
            // helper only works when the item exists.
            return body.inventory.GetItemCount(ItemCatalog.itemDefs.Single(d => d.name == "TreasureCacheConsumed"));
        }

        [Fact]
        public void OldPrinterModelsGiveEachChosenPrinterTheBundleModel() => Fresh.Run(() =>
        {
            // Each bundle model gets a marked mesh name and child positions of (k, i, 0), so the
            // asserts can tell which bundle child each printer part came from.
            var bundle = new[] { SlightlyFasterInteractables.FBXDuplicatorOld, SlightlyFasterInteractables.FBXDuplicatorOld2, SlightlyFasterInteractables.FBXDuplicatorOldMili, SlightlyFasterInteractables.FBXDuplicatorOldWild };
            for (int k = 0; k < 4; k++)
            {
                var root = bundle[k].transform.GetChild(0);
                root.GetChild(2).GetComponent<SkinnedMeshRenderer>().sharedMesh = new Mesh { name = "mesh" + k };
                for (int i = 0; i < 8; i++) root.GetChild(i).localPosition = new Vector3(k, i, 0);
            }
            Game.Load("[Old Printer]\n(White) Printer Old Model = true\n(Green) Printer Old Model = true\n(Red) Printer Old Model = true\n(Yellow) Printer Old Model = true\n");
            for (int k = 0; k < 4; k++)
            {
                var model = PrinterModel(k);
                Assert.Equal("mesh" + k, model.FindChild("DuplicatorMesh").GetComponent<SkinnedMeshRenderer>().sharedMesh.name);
                // PickupDisplay takes bundle child 4, except on the Wild printer, which takes
                // child 7; DropPivot takes child 0.
                Assert.Equal(new Vector3(k, k == 3 ? 7 : 4, 0), model.FindChild("PickupDisplay").localPosition);
                Assert.Equal(new Vector3(k, 0, 0), model.FindChild("DropPivot").localPosition);
                Assert.Equal(new Vector3(0, 0.55f, 1.64f), model.FindChild("HologramPivot").localPosition);
                Assert.Equal(new Vector3(1.15f, 1.15f, 1.15f), model.FindChild("HologramPivot").localScale);
            }
            AssertOldModels(true, true, true, true);
            // The green printer's splat bias is switched off when its old model is used, and stays
            // on when it is not.
            Assert.False(PrinterModel(1).GetComponent<RandomizeSplatBias>().enabled);
        });

        [Fact]
        public void OldPrinterTogglesChooseThePrintersGreenAndRedByDefault()
        {
            Fresh.Run(() =>
            {
                Game.Load();
                // With default settings, only the green and red printers get the old model.
                AssertOldModels(false, true, true, false);
            });
            Fresh.Run(() =>
            {
                // White and yellow are left at their default, so all four come out unchanged.
                Game.Load("[Old Printer]\n(Green) Printer Old Model = false\n(Red) Printer Old Model = false\n");
                AssertOldModels(false, false, false, false);
                Assert.True(PrinterModel(1).GetComponent<RandomizeSplatBias>().enabled);
            });
        }

        [Fact]
        public void LanguageChangerSetsTokensPrefabTokensDescriptionsAndLongChimeraNames() => Fresh.Run(() =>
        {
            Game.Load("[Misc Tweaks]\nLunar Chimera name changes = Long\n");
            Assert.Equal("Repair TC-280", Language.GetString("DRONE_MEGA_CONTEXT", "en"));
            Assert.Equal("Mondchimäre (Golem)", Language.GetString("LUNARGOLEM_BODY_NAME_LONG", "de"));
            Assert.Equal("Mond Sprengkapsel", Language.GetString("LUNAREXPLODER_BODY_NAME_SHORT", "de"));
            Assert.Equal("Large Multishop Terminal", Language.GetString(Price("chest/MultiShopLargeTerminal").displayNameToken, "en"));
            Assert.Equal("Equipment Shop Terminal", Language.GetString(Price("chest/MultiShopEquipmentTerminal").displayNameToken, "en"));
            Assert.Equal("Large 3D Printer", Language.GetString(Price("chest/DuplicatorLarge").displayNameToken, "en"));
            Assert.Equal("Use Large 3D Printer", Language.GetString(Price("chest/DuplicatorLarge").contextToken, "en"));
            Assert.StartsWith("<style=cIsHealth>Reduce ALL stats", Item("TonicAffliction").descriptionToken);
            var equipment = new[] { "QuestVolatileBattery", "AffixRed", "AffixBlue", "AffixWhite", "AffixPoison", "AffixHaunted", "AffixLunar" };
            // Each of the seven equipment definitions ends up with its own non-null description
            // token.
            Assert.Equal(7, equipment.Select(e => Resources.Load<EquipmentDef>("equipmentdefs/" + e).descriptionToken).Where(d => d != null).Distinct().Count());
            // The Long setting points each Lunar Chimera body at its _LONG name token.
            Assert.Equal(new[] { "LUNARWISP_BODY_NAME_LONG", "LUNARGOLEM_BODY_NAME_LONG", "LUNAREXPLODER_BODY_NAME_LONG" },
                new[] { "LunarWispBody", "LunarGolemBody", "LunarExploderBody" }.Select(b => Body(b).baseNameToken));
        });

        [Fact]
        public void LunarChimeraNamesFollowShortAndVanilla()
        {
            Fresh.Run(() =>
            {
                Game.Load("[Misc Tweaks]\nLunar Chimera name changes = Short\n");
                Assert.Equal(new[] { "LUNARWISP_BODY_NAME_SHORT", "LUNARGOLEM_BODY_NAME_SHORT", "LUNAREXPLODER_BODY_NAME_SHORT" },
                    new[] { "LunarWispBody", "LunarGolemBody", "LunarExploderBody" }.Select(b => Body(b).baseNameToken));
            });
            Fresh.Run(() =>
            {
                // In Vanilla mode no body token is written: a preset token stays as it was and
                // unset ones stay null.
                Body("LunarWispBody").baseNameToken = "LUNARWISP_BODY_NAME";
                Game.Load("[Misc Tweaks]\nLunar Chimera name changes = Vanilla\n");
                Assert.Equal("LUNARWISP_BODY_NAME", Body("LunarWispBody").baseNameToken);
                Assert.Null(Body("LunarGolemBody").baseNameToken);
                Assert.Null(Body("LunarExploderBody").baseNameToken);
            });
        }

        [Fact]
        public void LimboEndingReadsAtPeaceInWhite() => Fresh.Run(() =>
        {
            Game.Load("[Misc Tweaks]\nLimbo Ending log tweaks = true\n");
            var ending = Resources.Load<GameEndingDef>("gameendingdefs/LimboEnding");
            Color32 background = ending.backgroundColor, foreground = ending.foregroundColor;
            Assert.Equal((230, 230, 230, 179), (background.r, background.g, background.b, background.a));
            Assert.Equal((255, 255, 255, 128), (foreground.r, foreground.g, foreground.b, foreground.a));
            // The language codes are used exactly as written, including the upper-case FR and IT.
            Assert.Equal(new[] { "At Peace...", "In Frieden...", "En Paix...", "In Pace...", "En Paz..." },
                new[] { "en", "de", "FR", "IT", "es-419" }.Select(l => Language.GetString(ending.endingTextToken, l)));
        });

        [Fact]
        public void LimboEndingStaysVanillaWhenOff() => Fresh.Run(() =>
        {
            // The token is preset to a different value, so the assert shows that the off setting
            // does not write the ending token.
            Resources.Load<GameEndingDef>("gameendingdefs/LimboEnding").endingTextToken = "GAME_RESULT_UNKNOWN";
            Game.Load("[Misc Tweaks]\nLimbo Ending log tweaks = false\n");
            Assert.Equal("GAME_RESULT_UNKNOWN", Resources.Load<GameEndingDef>("gameendingdefs/LimboEnding").endingTextToken);
            // The token comes back unchanged, so no English ending text was added under it.
            Assert.Equal("GAME_RESULT_LIMBOWIN", Language.GetString("GAME_RESULT_LIMBOWIN", "en"));
        });

        [Fact]
        public void SoulWispOrbPortraitsAndLunarExploderSubtitleAreSet() => Fresh.Run(() =>
        {
            // The texture put on ArtifactShellBody before loading is then shared by reference with
            // the four listed bodies.
            var orb = Body("ArtifactShellBody").portraitIcon = new Texture2D(64, 64, TextureFormat.RGBA32, false);
            Game.Load();
            var soulWisp = Body("WispSoulBody");
            Assert.Equal("Seelenwisch", Language.GetString(soulWisp.baseNameToken, "de"));
            // The soul wisp portrait is 128 pixels wide and uses point filtering.
            Assert.Equal((128, FilterMode.Point), (soulWisp.portraitIcon.width, soulWisp.portraitIcon.filterMode));
            Assert.All(new[] { "ExplosivePotDestructibleBody", "FusionCellDestructibleBody", "TimeCrystalBody", "AltarSkeletonBody" },
                b => Assert.Same(orb, Body(b).portraitIcon));
            Assert.Equal("LUNAREXPLODER_BODY_SUBTITLE", Body("LunarExploderBody").subtitleNameToken);
        });

        /// <summary>
        /// Shared settings text, so both price tests feed the same values and differ only in Enable
        /// Module.
        /// </summary>
        const string Prices = "Healing Shrine Price = 30\nHealing Shrine Price Multiplier on Use = 2.5\nGold Shrine Price = 100\nRadar Scanner Price = 75\nTC 280 Prototype Price = 400\nBlood Shrine Health to Money Ratio = 0.25\n";

        [Fact]
        public void PriceChangerPutsTheSettingsOnTheFivePrefabs() => Fresh.Run(() =>
        {
            Game.Load("[Price Changer]\nEnable Module = true\n" + Prices);
            // Each cost is read from the listed prefab's PurchaseInteraction, in the same order as
            // the expected values.
            Assert.Equal(new[] { 30, 100, 75, 400 },
                new[] { "shrines/ShrineHealing", "shrines/ShrineGoldshoresAccess", "RadarTower", "brokendrones/MegaDroneBroken" }.Select(p => Price(p).cost));
            Assert.Equal(2.5f, Price("shrines/ShrineHealing").GetComponent<ShrineHealingBehavior>().costMultiplierPerPurchase);
            Assert.Equal(0.25f, Price("shrines/ShrineBlood").GetComponent<ShrineBloodBehavior>().goldToPaidHpRatio);
        });

        [Fact]
        public void PriceChangerLeavesPricesAloneUnlessEnabled() => Fresh.Run(() =>
        {
            Price("RadarTower").cost = 150;
            // Without Enable Module the same prices are ignored, and the stock costs and ratios
            // stay as they were.
            Game.Load("[Price Changer]\n" + Prices);
            Assert.Equal(150, Price("RadarTower").cost);
            Assert.Equal(0, Price("shrines/ShrineHealing").cost);
            Assert.Equal(1.5f, Price("shrines/ShrineHealing").GetComponent<ShrineHealingBehavior>().costMultiplierPerPurchase);
            Assert.Equal(0.5f, Price("shrines/ShrineBlood").GetComponent<ShrineBloodBehavior>().goldToPaidHpRatio);
        });

        [Fact]
        public void KeyPurchaseGivesAsManyConsumedKeysAsItCost() => Fresh.Run(() =>
        {
            Game.Load("[Misc Tweaks]\nConsumed Rusted Keys = true\n");
            var consumed = ItemCatalog.itemDefs.Single(d => d.name == "TreasureCacheConsumed");
            // The consumed key has no tier and cannot be removed.
            Assert.Equal((ItemTier.NoTier, false), (consumed.tier, consumed.canRemove));
            Assert.Equal("Rusted Key (Consumed)", Language.GetString(consumed.nameToken, "en"));
            Game.StartRun();
            // A purchase costing two keys gives two consumed keys.
            Assert.Equal(2, ConsumedKeysAfterPurchase(CostTypeIndex.TreasureCacheItem, 2));
        });

        [Fact]
        public void ConsumedKeysOnlyForKeyCostsOnTheServerAndWhenOn()
        {
            Fresh.Run(() =>
            {
                Game.Load();
                // A money purchase gives no keys even on an active server, and a key purchase
                // gives none while the server is inactive.
                NetworkServer.active = true;
                Assert.Equal(0, ConsumedKeysAfterPurchase(CostTypeIndex.Money, 2));
                NetworkServer.active = false;
                Assert.Equal(0, ConsumedKeysAfterPurchase(CostTypeIndex.TreasureCacheItem, 2));
            });
            Fresh.Run(() =>
            {
                Game.Load("[Misc Tweaks]\nConsumed Rusted Keys = false\n");
                // With the toggle off, the consumed key item is not registered at all.
                Assert.DoesNotContain(ItemCatalog.itemDefs, d => d.name == "TreasureCacheConsumed");
            });
        }

        [Fact]
        public void UntieredMicrobotsWhenOnOnly()
        {
            Fresh.Run(() =>
            {
                // The tier is preset to Tier3 so that NoTier can only come from the module.
                Item("CaptainDefenseMatrix").tier = ItemTier.Tier3;
                Game.Load("[Misc Tweaks]\nUntiered Defensive Microbots = true\n");
                Assert.Equal(ItemTier.NoTier, Item("CaptainDefenseMatrix").tier);
                Assert.Equal(128, Item("CaptainDefenseMatrix").pickupIconSprite.rect.width);
            });
            Fresh.Run(() =>
            {
                Item("CaptainDefenseMatrix").tier = ItemTier.Tier3;
                Game.Load();
                Assert.Equal(ItemTier.Tier3, Item("CaptainDefenseMatrix").tier);
                // When off, neither the tier nor the pickup icon is touched.
                Assert.Null(Item("CaptainDefenseMatrix").pickupIconSprite);
            });
        }

        [Fact]
        public void AffixLunarPickupIsMadeLunarOnTheFirstRunStartOnly() => Fresh.Run(() =>
        {
            Game.Load();
            var affixLunar = PickupCatalog.GetPickupDef(PickupCatalog.FindPickupIndex("EquipmentIndex.AffixLunar"));
            // The first run sets isLunar; after a reset by hand, a second run leaves it false, so
            // this only happens at the first run start.
            Object.Destroy(Game.StartRun().gameObject);
            Assert.True(affixLunar.isLunar);
            affixLunar.isLunar = false;
            Game.StartRun();
            Assert.False(affixLunar.isLunar);
        });

        [Fact]
        public void TwistedScavengersStartWithOneBeadsOfFealty() => Fresh.Run(() =>
        {
            Game.Load();
            // Masters ScavLunar1 to ScavLunar4 are each checked, and Start is called directly so
            // the pickups are given at once.
            for (int i = 1; i <= 4; i++)
            {
                var master = Object.Instantiate(Resources.Load<GameObject>($"prefabs/charactermasters/ScavLunar{i}Master"), new Vector3(), Quaternion.identity);
                master.GetComponent<GivePickupsOnStart>().Start();
                Assert.Equal(1, master.GetComponent<Inventory>().GetItemCount(Item("LunarTrinket")));
            }
        });

        [Fact]
        public void EquipmentDroneFiresEquipmentInTheNamedDriversOnly() => Fresh.Run(() =>
        {
            var master = Resources.Load<GameObject>("prefabs/charactermasters/EquipmentDroneMaster");
            // The drivers are added in this order before loading, and the expected flags below
            // follow the same order.
            foreach (var name in new[] { "IdleNearLeaderWhenNoEnemies", "ChaseDownRandomEnemiesIfLeaderIsDead", "FireLongRange", "FireShotgun", "BackUpIfClose", "ReturnToLeader", "HardLeashToLeader" })
                master.AddComponent<AISkillDriver>().customName = name;
            Game.Load();
            // The first five named drivers fire equipment; ReturnToLeader and HardLeashToLeader do
            // not.
            Assert.Equal(new[] { true, true, true, true, true, false, false }, master.GetComponents<AISkillDriver>().Select(d => d.shouldFireEquipment));
        });

        [Fact]
        public void DetonationPlaysTheDaggerImpactOnTheDetonatingObject() => Fresh.Run(() =>
        {
            Game.Load();
            var body = new GameObject("CommandoBody").AddComponent<EntityStateMachine>();
            // Console output is captured to read the logged sound and is restored in finally, so
            // later tests still write to the console even if OnEnter throws.
            var console = Console.Out;
            var output = new StringWriter();
            Console.SetOut(output);
            try { new Detonate { outer = body }.OnEnter(); }
            finally { Console.SetOut(console); }
            // The log names the GameObject that carries the state machine, which shows that the
            // sound plays on the detonating object.
            Assert.Contains("[Sound] Play_item_proc_dagger_impact on CommandoBody", output.ToString());
        });
    }
}
