/*
 * Tests check that the faster printer, scrapper and shrine settings change game timings only as
 * configured, each inside its own fresh game from Fresh.Run. Each test writes a settings file with
 * Game.Load and usually starts a run, which turns on the server flag. It then reads back the
 * effects: whether printer prefabs keep their DelayedEvent enabled, the duration and item data on
 * item-taken orbs, and whether DropDroplet makes a printer purchasable again. It also reads the
 * static state durations after a stage starts and the shrine refresh timers. The last test loads
 * without a run, so the server flag stays off until it is set by hand.
 */
using System;
using System.IO;
using System.Linq;
using EntityStates.Duplicator;
using EntityStates.Scrapper;
using R2API.Utils;
using RoR2;
using RoR2.EntityLogic;
using UnityEngine;
using UnityEngine.Networking;
using Xunit;

namespace SlightlyFasterInteractables.Tests
{
    public class FasterTests
    {
        /// <summary>
        /// Order is printer initial delay, printer time to droplet, then scrapper wait, scrapping
        /// and back-to-idle; every expected array follows this order.
        /// </summary>
        static float[] Timings() => new[] { Duplicating.initialDelayDuration, Duplicating.timeBetweenStartAndDropDroplet,
            WaitToBeginScrapping.duration, Scrapping.duration, ScrappingToIdle.duration };

        /// <summary>
        /// Start is called by hand because nothing drives the engine loop here, and each test reads
        /// the timings only after it.
        /// </summary>
        static void StartStage() => new GameObject("Stage").AddComponent<Stage>().Start();

        /// <summary>
        /// The orb tests index this array by position; in both of them the printer's orb comes
        /// first and the scrapper's second.
        /// </summary>
        static EffectData[] Orbs() => UnityEngine.Object.FindObjectsOfType(typeof(EffectComponent)).Select(e => ((EffectComponent)e).effectData).ToArray();

        static bool DropDropletLeavesPrinterAvailable()
        {
            // A bare printer with its purchase switched off; the result is true only if
            // DropDroplet switches it back on.
            var printer = new GameObject("Duplicator");
            var purchase = printer.AddComponent<PurchaseInteraction>();
            purchase.available = false;
            new Duplicating { outer = printer.AddComponent<EntityStateMachine>() }.DropDroplet();
            return purchase.available;
        }

        // Uses one shrine of each of the six kinds and gives their refresh timers.
        static float[] UseShrines(GameObject shrines) =>
            shrines.GetComponents<MonoBehaviour>().Select(shrine =>
            {
                // AddShrineStack is looked up on each concrete shrine type and called with its one
                // argument as null.
                shrine.GetType().GetMethod("AddShrineStack").Invoke(shrine, new object[] { null });
                // The timer is read right after the use, so it holds the wait until the next use.
                return shrine.GetFieldValue<float>("refreshTimer");
            }).ToArray();

        static GameObject Shrines()
        {
            // All six behaviours sit on one object, so GetComponents in UseShrines yields exactly
            // six timers in the order they are added.
            var shrines = new GameObject("Shrines");
            shrines.AddComponent<ShrineBloodBehavior>();
            shrines.AddComponent<ShrineBossBehavior>();
            shrines.AddComponent<ShrineChanceBehavior>();
            shrines.AddComponent<ShrineCombatBehavior>();
            shrines.AddComponent<ShrineHealingBehavior>();
            shrines.AddComponent<ShrineRestackBehavior>();
            return shrines;
        }

        static bool DelayedEventEnabled(string printer) =>
            Resources.Load<GameObject>("Prefabs/networkedobjects/chest/" + printer).GetComponent<DelayedEvent>().enabled;

        [Fact]
        public void FasterPrintersSpeedUpPrintersAndLeaveScrappersVanillaWhenTheirToggleIsOff() => Fresh.Run(() =>
        {
            // Only the scrapper toggle is set, so printers take the faster path.
            Game.Load("[Faster]\nFaster Scrappers = false\n");
            Game.StartRun();
            Assert.DoesNotContain(new[] { "Duplicator", "DuplicatorLarge", "DuplicatorMilitary", "DuplicatorWild" }, DelayedEventEnabled);
            var target = new GameObject("Player");
            // The item index 4 comes back as genericUInt 5 on the orb checked below, one above the
            // index passed in.
            PurchaseInteraction.CreateItemTakenOrb(new Vector3(1, 2, 3), target, (ItemIndex)4);
            ScrapperController.CreateItemTakenOrb(new Vector3(1, 2, 3), target, (ItemIndex)4);
            var orbs = Orbs();
            Assert.Equal(new[] { 0.75f, 1.5f }, orbs.Select(o => o.genericFloat));
            Assert.Equal((5u, new Vector3(1, 2, 3), target), (orbs[0].genericUInt, orbs[0].origin, orbs[0].networkedObject));
            Assert.True(DropDropletLeavesPrinterAvailable());
            StartStage();
            // The first two values are the sped-up printer timings; the last three match the
            // vanilla scrapper values seen in the next test.
            Assert.Equal(new[] { 0.6f, 1.25f, 1.5f, 1f, 0.5f }, Timings());
        });

        [Fact]
        public void FasterScrappersSpeedUpScrappersAndLeavePrintersVanillaWhenTheirToggleIsOff() => Fresh.Run(() =>
        {
            Game.Load("[Faster]\nFaster Printers = false\n");
            Game.StartRun();
            Assert.True(DelayedEventEnabled("Duplicator"));
            var target = new GameObject("Player");
            PurchaseInteraction.CreateItemTakenOrb(new Vector3(1, 2, 3), target, (ItemIndex)7);
            ScrapperController.CreateItemTakenOrb(new Vector3(1, 2, 3), target, (ItemIndex)7);
            var orbs = Orbs();
            Assert.Equal(new[] { 1.5f, 0.75f }, orbs.Select(o => o.genericFloat));
            Assert.Equal((8u, new Vector3(1, 2, 3), target), (orbs[1].genericUInt, orbs[1].origin, orbs[1].networkedObject));
            Assert.False(DropDropletLeavesPrinterAvailable());
            StartStage();
            // The reverse case: vanilla printer timings 1.5 and 1.33, faster scrapper timings
            // 0.75, 0.6 and 0.3.
            Assert.Equal(new[] { 1.5f, 1.33f, 0.75f, 0.6f, 0.3f }, Timings());
        });

        [Fact]
        public void ShrinesOfAllSixKindsWaitTheSetTimeBetweenUses() => Fresh.Run(() =>
        {
            Game.Load("[Faster]\nTime between Shrine uses = 0.5\n");
            Game.StartRun();
            Assert.Equal(Enumerable.Repeat(0.5f, 6), UseShrines(Shrines()));
        });

        [Fact]
        public void OnAClientOrbsOnlyWarnAndNoTimingChangesUntilItIsTheServer() => Fresh.Run(() =>
        {
            // No run is started here, so NetworkServer.active stays off and the plug-in acts as on
            // a client.
            Game.Load();
            var console = Console.Out;
            var output = new StringWriter();
            // Console output is captured to catch the client warnings and is restored in finally
            // even if a call throws.
            Console.SetOut(output);
            try
            {
                PurchaseInteraction.CreateItemTakenOrb(new Vector3(), new GameObject("Player"), 0);
                ScrapperController.CreateItemTakenOrb(new Vector3(), new GameObject("Player"), 0);
            }
            finally { Console.SetOut(console); }
            foreach (var type in new[] { "PurchaseInteraction", "ScrapperController" })
                Assert.Contains($"[Warning] [Server] function 'System.Void RoR2.{type}::CreateItemTakenOrb(UnityEngine.Vector3,UnityEngine.GameObject,RoR2.ItemIndex)' called on client", output.ToString());
            Assert.Empty(Orbs());
            Assert.False(DropDropletLeavesPrinterAvailable());
            StartStage();
            // All five durations keep the vanilla values asserted in the other two tests.
            Assert.Equal(new[] { 1.5f, 1.33f, 1.5f, 1f, 0.5f }, Timings());
            var shrines = Shrines();
            // On a client each shrine keeps a 2 s timer.
            Assert.Equal(Enumerable.Repeat(2f, 6), UseShrines(shrines));
            // Turning on the server flag alone, with no reload, gives every shrine the default 1 s
            // wait.
            NetworkServer.active = true;
            Assert.Equal(Enumerable.Repeat(1f, 6), UseShrines(shrines));
        });
    }
}
