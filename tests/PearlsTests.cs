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
            dtPearls.entries = new[]
            {
                new ExplicitPickupDropTable.Entry { pickupName = "ItemIndex.Pearl", pickupWeight = 0.8f },
                new ExplicitPickupDropTable.Entry { pickupName = "ItemIndex.ShinyPearl", pickupWeight = 0.2f },
            };
            Game.Load();
            for (int i = 0; i < 2; i++)
            {
                var run = Game.StartRun();
                Assert.Empty(dtPearls.entries);
                Object.Destroy(run.gameObject);
                Assert.Equal(new[] { "ItemIndex.Pearl", "ItemIndex.ShinyPearl" }, dtPearls.entries.Select(e => e.pickupName));
            }
        });
    }
}
