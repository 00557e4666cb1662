/*
 * Checks that starting a run removes the Pearl and ShinyPearl entries from dtPearls and that
 * destroying the run puts them back. Other entries, including a repeated one, stay in place the
 * whole time. Two runs in a row show that the removal and the restore both happen again on each
 * run.
 */
using System.Linq;
using RoR2;
using UnityEngine;
using Xunit;

namespace SlightlyFasterInteractables.Tests
{
    public class PearlsTests
    {
        [Fact]
        public void PearlsLeaveDtPearlsDuringEachRunAndComeBackAfter() => Fresh.Run(() =>
        {
            var dtPearls = Resources.Load<ExplicitPickupDropTable>("droptables/dtPearls");
            // A repeated entry of another pickup keeps both copies.
            var other = new ExplicitPickupDropTable.Entry { pickupName = "ItemIndex.Bear", pickupWeight = 1f };
            dtPearls.entries = new[]
            {
                other, other,
                new ExplicitPickupDropTable.Entry { pickupName = "ItemIndex.Pearl", pickupWeight = 0.8f },
                new ExplicitPickupDropTable.Entry { pickupName = "ItemIndex.ShinyPearl", pickupWeight = 0.2f },
            };
            Game.Load();
            for (int i = 0; i < 2; i++)
            {
                var run = Game.StartRun();
                // While the run lives, only the two other entries remain, in their order.
                Assert.Equal(new[] { other, other }, dtPearls.entries);
                Object.Destroy(run.gameObject);
                // After the run is destroyed, the pearls come back after the kept entries, in
                // their first order.
                Assert.Equal(new[] { "ItemIndex.Bear", "ItemIndex.Bear", "ItemIndex.Pearl", "ItemIndex.ShinyPearl" }, dtPearls.entries.Select(e => e.pickupName));
            }
        });
    }
}
