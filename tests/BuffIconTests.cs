/*
 * Checks the visual buffs set up by the buff icon tweaks by driving the game's own calls on a
 * CharacterBody and counting stacks with GetBuffCount. Each test loads settings, either the
 * defaults or lines wrapped by Tweaks, then finds new buffs in BuffCatalog by name with Buff or
 * stock ones with Asset, and usually starts a run before using entity states, components or items.
 * Begin and End bundle every adding and removing call so the all-off and client tests can cover
 * each hook at once. Timed buffs are checked by ticking the body just before and just after the
 * expected expiry.
 */
using System.Linq;
using EntityStates;
using EntityStates.Headstompers;
using RoR2;
using UnityEngine;
using Xunit;

namespace SlightlyFasterInteractables.Tests
{
    // The buff icon visuals that BuffColorChanger sets up at Awake.
    public class BuffIconTests
    {
        /// <summary>
        /// Places the given key = value lines under the section header so Game.Load reads them as
        /// buff icon settings; callers join several lines with newlines themselves.
        /// </summary>
        static string Tweaks(string lines) => "[Misc Buff Icon Tweaks]\n" + lines;
        /// <summary>
        /// SingleOrDefault gives null when a buff was not registered, which the tests for disabled
        /// settings assert on, and it throws if two registered buffs share a name.
        /// </summary>
        static BuffDef Buff(string name) => BuffCatalog.buffDefs.SingleOrDefault(b => b.name == name);
        /// <summary>
        /// Reads the stock definition straight from Resources, so it works whether or not the
        /// catalog holds it; tests edit these assets before Game.Load to see which fields the
        /// module overwrites.
        /// </summary>
        static BuffDef Asset(string name) => Resources.Load<BuffDef>("buffdefs/" + name);
        /// <summary>
        /// Returning Color32 turns the colour into byte channels, so expected colours compare
        /// exactly instead of as floats.
        /// </summary>
        static Color32 Colour(BuffDef buff) => buff.buffColor;
        /// <summary>
        /// Every call adds a fresh EntityStateMachine to the body's object and sets it as outer, so
        /// the state reaches the body through it; entering and exiting through separate calls
        /// therefore use different machines.
        /// </summary>
        static T State<T>(CharacterBody body) where T : EntityState, new() => new T { outer = body.gameObject.AddComponent<EntityStateMachine>() };

        static CharacterBody Body(params ItemDef[] items)
        {
            var body = new GameObject("Player").AddComponent<CharacterBody>();
            // Gives one of each listed item; tests that need several copies or a later pickup call
            // GiveItem themselves.
            foreach (var item in items) body.inventory.GiveItem(item);
            return body;
        }

        // The game's calls that reach the adding side of every buff hook.
        static void Begin(CharacterBody body)
        {
            var player = body.gameObject;
            // Each call below reaches one hook's adding side, and some depend on the calls before
            // them on the same object.
            player.AddComponent<JetpackController>().StartFlight();
            State<GhostUtilitySkillState>(body).OnEnter();
            body.OnSprintStart();
            State<FrozenState>(body).OnEnter();
            State<EntityStates.Croco.Spawn>(body).OnEnter();
            State<HeadstompersIdle>(body).OnEnter();
            player.AddComponent<CharacterMotor>().OnLanded();
            // The shield is set before the hit because the shield-delay buff only appears on a
            // body that has shield.
            player.AddComponent<HealthComponent>().fullShield = 50f;
            player.GetComponent<HealthComponent>().UpdateLastHitTime(1f, default, false, null);
            // The player object itself is passed as the passenger, so the vehicle finds the body
            // on it.
            player.AddComponent<FireballVehicle>().OnPassengerEnter(player);
            body.AddHelfireDuration(3f);
            // The owner must be set before the kill, since the aura reaches the body through it.
            player.AddComponent<IcicleAuraController>().owner = player;
            player.GetComponent<IcicleAuraController>().OnOwnerKillOther();
        }

        // The game's calls that reach the removing side of every buff hook (after Begin).
        static void End(CharacterBody body)
        {
            var player = body.gameObject;
            // Destroying the jetpack is what removes the Milky Chrysalis buff.
            Object.Destroy(player.GetComponent<JetpackController>());
            State<GhostUtilitySkillState>(body).OnExit();
            body.OnSprintStop();
            State<FrozenState>(body).OnExit();
            State<EntityStates.Croco.Spawn>(body).OnExit();
            // Entering the cooldown state swaps the ready stack for cooldown stacks.
            State<HeadstompersCooldown>(body).OnEnter();
            // The body is set before OnDisable; without it the behaviour removes nothing, as the
            // Headstompers test shows.
            player.AddComponent<CharacterBody.HeadstomperItemBehavior>().body = body;
            player.GetComponent<CharacterBody.HeadstomperItemBehavior>().OnDisable();
            // With jumpCount at 1 the next jump counts as an extra jump and uses up a feather
            // stack; at 0 it would be the ground jump and change nothing.
            player.GetComponent<CharacterMotor>().jumpCount = 1;
            GenericCharacterMain.ApplyJumpVelocity(player.GetComponent<CharacterMotor>(), body, 0f, 10f);
            // Losing the shield and taking a hit clears the delay buff in the default mode.
            player.GetComponent<HealthComponent>().fullShield = 0f;
            player.GetComponent<HealthComponent>().UpdateLastHitTime(1f, default, false, null);
            player.GetComponent<FireballVehicle>().OnPassengerExit(player);
        }

        /// <summary>
        /// One of each item whose hook checks the inventory: Strides of Heresy, Rose Buckler, Hopoo
        /// Feather, Headstompers and Frost Relic, so Begin and End reach the item-gated branches
        /// too.
        /// </summary>
        static readonly ItemDef[] everyItem = { RoR2Content.Items.LunarUtilityReplacement, RoR2Content.Items.SprintArmor, RoR2Content.Items.Feather, RoR2Content.Items.FallBoots, RoR2Content.Items.Icicle };

        /// <summary>
        /// With every setting off, nothing is registered, the shared assets keep their stock
        /// values, and the full Begin/End sequence still runs through.
        /// </summary>
        [Fact]
        public void AllBuffIconTogglesOffRegisterNothingAndHookNothing() => Fresh.Run(() =>
        {
            // Each boolean key is joined to " = false"; the three settings that take words are
            // turned off with their own off values, Off and Disabled.
            Game.Load(Tweaks(string.Join("\n", new[] { "Change Colors of buffs that use the same color/symbol", "Add buff Icon to Strides of Heresy usage", "Add buff Icon to Rose Buckler usage",
                "Add buff Icon to being Frozen", "Acrid Sleep tweaks", "Add buff Icon to Headstomper usage", "Add buff Icon for Hopoo Feathers", "Add buff Icon to Volcanic Egg usage",
                "Add buff Icon to Helfire Tincture usage", "Add buff Icon to Frost Relic effect", "Debuff Icon for Helfire Tincutre DoT" }.Select(k => k + " = false"))
                + "\nAdd buff Icon for Shield Regen Delay = Off\nAdd buff icon to Milky Chrysalis usage = Disabled\nColor used for Enemy Inflicted Burns/Percent Burns = Disabled"));
            Assert.Empty(BuffCatalog.buffDefs);
            // Acrid Sleep being off leaves the shared Intangible asset under its stock name,
            // unlike the rename when it is on.
            Assert.Equal("Intangible", Asset("Intangible").name);
            // The colour toggle being off leaves WhipBoost at white, where the default load
            // changes it.
            Assert.Equal(new Color32(255, 255, 255, 255), Colour(Asset("WhipBoost")));
            // No hook is left with a missing buff: the game's calls run as before.
            var body = Body(everyItem);
            Game.StartRun();
            Begin(body);
            End(body);
            // Neither the shared Intangible buff nor any DoT link is added when their settings are
            // off.
            Assert.Equal(0, body.GetBuffCount(Asset("Intangible")));
            Assert.All(DotController.dotDefs, d => Assert.Null(d.associatedBuff));
        });

        /// <summary>
        /// No run is started here, so Begin must add none of the buffs and End must remove none of
        /// them.
        /// </summary>
        [Fact]
        public void BuffHooksDoNothingOnAClient() => Fresh.Run(() =>
        {
            Game.Load();
            var body = Body(everyItem);
            // Intangible is added to the list by hand because Acrid Sleep changes that stock asset
            // rather than registering a new buff.
            var buffs = BuffCatalog.buffDefs.Append(Asset("Intangible")).ToList();
            Begin(body);
            Assert.All(buffs, b => Assert.Equal(0, body.GetBuffCount(b)));
            // Each buff gets one timed stack by hand so that End has something it could remove;
            // the final assert shows every stack is still there.
            foreach (var buff in buffs) body.AddTimedBuff(buff, 10f);
            End(body);
            Assert.All(buffs, b => Assert.Equal(1, body.GetBuffCount(b)));
        });

        /// <summary>
        /// Buffs that share a colour or symbol are recoloured at load only while the toggle is on.
        /// </summary>
        [Fact]
        public void RepeatedBuffColoursAreChangedOnlyWhenTheToggleIsOn()
        {
            Fresh.Run(() =>
            {
                // Slow60 is given a marked colour before loading, and SmallArmorBoost ends up with
                // that same colour, so its new colour is copied from Slow60 at load.
                Asset("Slow60").buffColor = new Color32(100, 150, 250, 255);
                Game.Load();
                Assert.Equal(new Color32(148, 215, 214, 255), Colour(Asset("AffixHauntedRecipient")));
                Assert.Equal(new Color32(100, 150, 250, 255), Colour(Asset("SmallArmorBoost")));
                Assert.Equal(new Color32(245, 158, 73, 255), Colour(Asset("WhipBoost")));
            });
            Fresh.Run(() =>
            {
                // With the toggle off, all three keep their stock white.
                Game.Load(Tweaks("Change Colors of buffs that use the same color/symbol = false"));
                foreach (var name in new[] { "AffixHauntedRecipient", "SmallArmorBoost", "WhipBoost" })
                    Assert.Equal(new Color32(255, 255, 255, 255), Colour(Asset(name)));
            });
        }

        /// <summary>
        /// The Helfire visual borrows the OnFire icon and is linked to the Helfire DoT only at the
        /// first run start.
        /// </summary>
        [Fact]
        public void HelfireDotShowsVisualHelFireFromTheFirstRunStartOnly() => Fresh.Run(() =>
        {
            var onFire = Asset("OnFire");
            // A known sprite is put on OnFire before loading so the Same check proves the icon is
            // shared by reference.
            onFire.iconSprite = Resources.Load<Sprite>("textures/bufficons/texBuffOnFireIcon");
            Game.Load();
            var helfire = Buff("visual_HelFire");
            Assert.Same(onFire.iconSprite, helfire.iconSprite);
            Assert.Equal(new Color32(50, 188, 255, 255), Colour(helfire));
            Assert.True(helfire.canStack && !helfire.isDebuff);
            // DotIndex values index dotDefs directly.
            var dot = DotController.dotDefs[(int)DotController.DotIndex.Helfire];
            // Loading alone does not link the DoT; the link is made once a run starts.
            Assert.Null(dot.associatedBuff);
            var run = Game.StartRun();
            Assert.Same(helfire, dot.associatedBuff);
            // After the first run is destroyed, the link is reset by hand and a second run leaves
            // it alone, so only the first run start assigns it.
            Object.Destroy(run.gameObject);
            dot.associatedBuff = onFire;
            Game.StartRun();
            Assert.Same(onFire, dot.associatedBuff);
        });

        [Fact]
        public void BurnColoursFollowTheirSettings()
        {
            Fresh.Run(() =>
            {
                var onFire = Asset("OnFire");
                onFire.iconSprite = Resources.Load<Sprite>("textures/bufficons/texBuffOnFireIcon");
                Game.Load();
                // With default settings the player burn colour is white and the enemy burn colour
                // is CA3526.
                Assert.Equal(new Color32(255, 255, 255, 255), Colour(onFire));
                var enemyBurn = Buff("visual_EnemyBurn");
                Assert.Equal(new Color32(0xCA, 0x35, 0x26, 255), Colour(enemyBurn));
                Assert.Same(onFire.iconSprite, enemyBurn.iconSprite);
                Game.StartRun();
                // The enemy burn visual is linked to the percent burn DoT at run start.
                Assert.Same(enemyBurn, DotController.dotDefs[(int)DotController.DotIndex.PercentBurn].associatedBuff);
            });
            Fresh.Run(() =>
            {
                // A leading # is accepted for the hex colour, and Disabled keeps the enemy burn
                // buff out of the catalog and the DoT unlinked.
                Game.Load(Tweaks("Color used for Player/Item Inflicted Burns = #00FF00\nColor used for Enemy Inflicted Burns/Percent Burns = Disabled"));
                Assert.Equal(new Color32(0, 255, 0, 255), Colour(Asset("OnFire")));
                Assert.Null(Buff("visual_EnemyBurn"));
                Game.StartRun();
                Assert.Null(DotController.dotDefs[(int)DotController.DotIndex.PercentBurn].associatedBuff);
            });
            // Text that does not parse keeps the fallback burn colour.
            Fresh.Run(() =>
            {
                // "red" is not accepted as a colour, and neither is hex without the #, so both
                // settings fall back to the same colour.
                Game.Load(Tweaks("Color used for Player/Item Inflicted Burns = red\nColor used for Enemy Inflicted Burns/Percent Burns = CA3526"));
                // Converting the float colour to Color32 rounds each channel, so the comparison
                // uses the same bytes the module stores.
                Color32 fallback = new Color(0.931f, 0.372f, 0.188f, 1);
                Assert.Equal(fallback, Colour(Asset("OnFire")));
                Assert.Equal(fallback, Colour(Buff("visual_EnemyBurn")));
            });
        }

        /// <summary>
        /// The Milky Chrysalis buff is timed to the jetpack duration and also cleared when the
        /// jetpack is destroyed.
        /// </summary>
        [Fact]
        public void MilkyChrysalisFlightShowsATimedBuffClearedOnDestroy() => Fresh.Run(() =>
        {
            Game.Load();
            var bugFlight = Buff("visual_BugFlight");
            // The icon comes from a 128-pixel-wide texture, not a stock sprite.
            Assert.Equal(128, bugFlight.iconSprite.texture.width);
            var body = Body();
            Game.StartRun();
            var jetpack = new GameObject("Jetpack").AddComponent<JetpackController>();
            // The jetpack sits under the body's transform, which is how the hook finds the body to
            // buff.
            jetpack.transform.SetParent(body.transform, false);
            jetpack.duration = 15f;
            jetpack.StartFlight();
            // With a 15 s flight, the buff is still there at 14.9 s and gone by 15.1 s.
            body.Tick(14.9f);
            Assert.Equal(1, body.GetBuffCount(bugFlight));
            body.Tick(0.2f);
            Assert.Equal(0, body.GetBuffCount(bugFlight));
            // Flight is restarted before the destroy so that the clear happens on destroy rather
            // than by expiry.
            jetpack.StartFlight();
            Object.Destroy(jetpack.gameObject);
            Assert.Equal(0, body.GetBuffCount(bugFlight));
        });

        [Fact]
        public void MilkyChrysalisMovespeedIconSettingUsesTheBugWingsIcon() => Fresh.Run(() =>
        {
            var bugWings = Asset("BugWings");
            bugWings.iconSprite = Resources.Load<Sprite>("textures/bufficons/texMovespeedBuffIcon");
            // The MovespeedIcon value reuses the BugWings sprite by reference instead of a new
            // icon.
            Game.Load(Tweaks("Add buff icon to Milky Chrysalis usage = MovespeedIcon"));
            Assert.Same(bugWings.iconSprite, Buff("visual_BugFlight").iconSprite);
        });

        [Fact]
        public void StridesOfHeresyBuffLastsBaseDurationPerItemAndClearsOnExit() => Fresh.Run(() =>
        {
            Game.Load();
            var strides = Buff("visual_ShadowIntangible");
            var body = Body();
            // Two Strides of Heresy give a 6 s buff: present at 5.9 s and gone by 6.1 s.
            body.inventory.GiveItem(RoR2Content.Items.LunarUtilityReplacement, 2);
            Game.StartRun();
            var state = State<GhostUtilitySkillState>(body);
            state.OnEnter();
            body.Tick(5.9f);
            Assert.Equal(1, body.GetBuffCount(strides));
            body.Tick(0.2f);
            Assert.Equal(0, body.GetBuffCount(strides));
            // A fresh OnEnter followed straight away by OnExit shows that the exit removes the
            // buff early.
            state.OnEnter();
            state.OnExit();
            Assert.Equal(0, body.GetBuffCount(strides));
        });

        [Fact]
        public void RoseBucklerBuffShowsWhileSprintingOnlyWithTheItem() => Fresh.Run(() =>
        {
            Game.Load();
            var roseBuckler = Buff("visual_SprintArmor");
            var body = Body();
            Game.StartRun();
            // Sprinting without the item adds nothing; the buff appears only once Rose Buckler is
            // held.
            body.OnSprintStart();
            Assert.Equal(0, body.GetBuffCount(roseBuckler));
            body.inventory.GiveItem(RoR2Content.Items.SprintArmor);
            body.OnSprintStart();
            Assert.Equal(1, body.GetBuffCount(roseBuckler));
            body.OnSprintStop();
            Assert.Equal(0, body.GetBuffCount(roseBuckler));
        });

        [Fact]
        public void FrozenGivesOneStackPerHalfSecondCountingDown() => Fresh.Run(() =>
        {
            Game.Load();
            var frozen = Buff("visual_Frozen");
            var body = Body();
            Game.StartRun();
            var state = State<FrozenState>(body);
            // A 2 s freeze gives five stacks; one is gone after the first 0.01 s tick and another
            // by 0.51 s, so they count down in half-second steps.
            state.freezeDuration = 2f;
            state.OnEnter();
            Assert.Equal(5, body.GetBuffCount(frozen));
            body.Tick(0.01f);
            Assert.Equal(4, body.GetBuffCount(frozen));
            body.Tick(0.5f);
            Assert.Equal(3, body.GetBuffCount(frozen));
            // Leaving the frozen state clears every remaining stack at once.
            state.OnExit();
            Assert.Equal(0, body.GetBuffCount(frozen));
        });

        [Fact]
        public void AcridSleepChangesTheSharedIntangibleBuffAndAddsItWhileAsleep() => Fresh.Run(() =>
        {
            var intangible = Asset("Intangible");
            // Both flags are set before loading so the asserts show that the load resets them to
            // false.
            intangible.isDebuff = intangible.canStack = true;
            Game.Load();
            // The stock Intangible asset is renamed, recoloured and given a 128-pixel icon instead
            // of a new buff being registered.
            Assert.Equal("IntangibleSleep", intangible.name);
            Assert.Equal(new Color32(240, 226, 239, 255), Colour(intangible));
            Assert.Equal(128, intangible.iconSprite.texture.width);
            Assert.False(intangible.isDebuff || intangible.canStack);
            var body = Body();
            Game.StartRun();
            var spawn = State<EntityStates.Croco.Spawn>(body);
            // Acrid's spawn state adds one stack, and leaving it removes that stack.
            spawn.OnEnter();
            Assert.Equal(1, body.GetBuffCount(intangible));
            spawn.OnExit();
            Assert.Equal(0, body.GetBuffCount(intangible));
        });

        [Fact]
        public void HeadstompersShowReadyOrCooldownStacksFromTheFallBootsCount() => Fresh.Run(() =>
        {
            Game.Load();
            BuffDef ready = Buff("visual_HeadstomperReady"), cooldown = Buff("visual_HeadstomperCooldown");
            var body = Body();
            body.inventory.GiveItem(RoR2Content.Items.FallBoots, 3);
            Game.StartRun();
            State<HeadstompersIdle>(body).OnEnter();
            // The idle state shows one ready stack and no cooldown.
            Assert.Equal((1, 0), (body.GetBuffCount(ready), body.GetBuffCount(cooldown)));
            // 10 s / 3 boots: stacks of 3.33, 2.33, 1.33 and 0.33 s.
            State<HeadstompersCooldown>(body).OnEnter();
            Assert.Equal((0, 4), (body.GetBuffCount(ready), body.GetBuffCount(cooldown)));
            // After 0.5 s the 0.33 s stack has expired, leaving three.
            body.Tick(0.5f);
            Assert.Equal(3, body.GetBuffCount(cooldown));
            // Going back to idle clears the cooldown stacks and restores the ready stack.
            State<HeadstompersIdle>(body).OnEnter();
            Assert.Equal((1, 0), (body.GetBuffCount(ready), body.GetBuffCount(cooldown)));
            var behavior = body.gameObject.AddComponent<CharacterBody.HeadstomperItemBehavior>();
            // OnDisable without a body must not fail, and once the body is set it removes the
            // ready stack.
            behavior.OnDisable();
            behavior.body = body;
            behavior.OnDisable();
            Assert.Equal(0, body.GetBuffCount(ready));
        });

        [Fact]
        public void HopooFeathersStacksMatchTheFeathersOnLandingAndEachExtraJumpUsesOne() => Fresh.Run(() =>
        {
            Game.Load();
            var feather = Buff("visual_BonusJump");
            var body = Body();
            var motor = body.gameObject.AddComponent<CharacterMotor>();
            body.inventory.GiveItem(RoR2Content.Items.Feather, 2);
            Game.StartRun();
            // Landing sets the stacks to the feather count, here two.
            motor.OnLanded();
            Assert.Equal(2, body.GetBuffCount(feather));
            // With jumpCount at 0 the jump is the ground jump, so no stack is used.
            GenericCharacterMain.ApplyJumpVelocity(motor, body, 0f, 10f);
            Assert.Equal(2, body.GetBuffCount(feather));
            // At jumpCount 1 the jump is an extra one and takes away one stack.
            motor.jumpCount = 1;
            GenericCharacterMain.ApplyJumpVelocity(motor, body, 0f, 10f);
            Assert.Equal(1, body.GetBuffCount(feather));
            // The body holds four stacks before landing and two after, so landing sets the count
            // rather than adding to it.
            for (int i = 0; i < 3; i++) body.AddBuff(feather);
            motor.OnLanded();
            Assert.Equal(2, body.GetBuffCount(feather));
            // A motor with no body still has jumpCount reset to 0 on landing, so the hook does not
            // block the game's own landing.
            var bodiless = new GameObject("Motor").AddComponent<CharacterMotor>();
            bodiless.jumpCount = 2;
            bodiless.OnLanded();
            Assert.Equal(0, bodiless.jumpCount);
        });

        /// <summary>
        /// In default mode the delay buff needs a shield; in Stacked mode it shows seven stacks
        /// that a hit refreshes.
        /// </summary>
        [Fact]
        public void ShieldRegenDelayShowsOneOrSevenStacksOnlyWithShield()
        {
            Fresh.Run(() =>
            {
                Game.Load();
                var delay = Buff("visual_ShieldDelay");
                var health = Body().gameObject.AddComponent<HealthComponent>();
                Game.StartRun();
                // Without shield the hit adds nothing.
                health.UpdateLastHitTime(5f, default, false, null);
                Assert.Equal(0, health.body.GetBuffCount(delay));
                health.fullShield = 50f;
                health.UpdateLastHitTime(5f, default, false, null);
                // With shield the buff is still there 6.9 s after the hit.
                health.body.Tick(6.9f);
                Assert.Equal(1, health.body.GetBuffCount(delay));
                // Losing the shield and taking another hit removes the buff in default mode.
                health.fullShield = 0f;
                health.UpdateLastHitTime(5f, default, false, null);
                Assert.Equal(0, health.body.GetBuffCount(delay));
            });
            Fresh.Run(() =>
            {
                Game.Load(Tweaks("Add buff Icon for Shield Regen Delay = Stacked"));
                var delay = Buff("visual_ShieldDelay");
                var health = Body().gameObject.AddComponent<HealthComponent>();
                health.fullShield = 50f;
                health.UpdateLastHitTime(5f, default, false, null);
                // A hit before the run starts adds no stacks.
                Assert.Equal(0, health.body.GetBuffCount(delay));
                Game.StartRun();
                health.UpdateLastHitTime(5f, default, false, null);
                Assert.Equal(7, health.body.GetBuffCount(delay));
                // After 1.5 s one of the seven stacks is gone; the next hit restores all seven.
                health.body.Tick(1.5f);
                Assert.Equal(6, health.body.GetBuffCount(delay));
                health.UpdateLastHitTime(5f, default, false, null);
                Assert.Equal(7, health.body.GetBuffCount(delay));
                // In Stacked mode a hit without shield leaves the seven stacks in place, unlike
                // default mode.
                health.fullShield = 0f;
                health.UpdateLastHitTime(5f, default, false, null);
                Assert.Equal(7, health.body.GetBuffCount(delay));
            });
        }

        [Fact]
        public void VolcanicEggBuffLastsTheRideAndClearsOnExit() => Fresh.Run(() =>
        {
            Game.Load();
            var egg = Buff("visual_VolcanoEgg");
            var body = Body();
            var vehicle = new GameObject("FireballVehicle").AddComponent<FireballVehicle>();
            // A 5 s ride keeps the buff at 4.9 s and drops it by 5.1 s.
            vehicle.duration = 5f;
            Game.StartRun();
            vehicle.OnPassengerEnter(body.gameObject);
            body.Tick(4.9f);
            Assert.Equal(1, body.GetBuffCount(egg));
            body.Tick(0.2f);
            Assert.Equal(0, body.GetBuffCount(egg));
            // Re-entering and then exiting shows that the exit removes the buff before it expires.
            vehicle.OnPassengerEnter(body.gameObject);
            vehicle.OnPassengerExit(body.gameObject);
            Assert.Equal(0, body.GetBuffCount(egg));
        });

        [Fact]
        public void HelfireTinctureBuffLastsTheIgnitionDuration() => Fresh.Run(() =>
        {
            Game.Load();
            var tincture = Buff("visual_TinctureIgnition");
            var body = Body();
            Game.StartRun();
            // A 3 s ignition gives a buff that is present at 2.9 s and gone by 3.1 s.
            body.AddHelfireDuration(3f);
            body.Tick(2.9f);
            Assert.Equal(1, body.GetBuffCount(tincture));
            body.Tick(0.2f);
            Assert.Equal(0, body.GetBuffCount(tincture));
        });

        [Fact]
        public void FrostRelicShowsTheNewestIciclesUpToSixPerIcicle() => Fresh.Run(() =>
        {
            Game.Load();
            var frostRelic = Buff("visual_FrostRelicGrowth");
            var body = Body();
            body.inventory.GiveItem(RoR2Content.Items.Icicle);
            var aura = new GameObject("IcicleAura").AddComponent<IcicleAuraController>();
            aura.owner = body.gameObject;
            Game.StartRun();
            aura.OnOwnerKillOther();
            // The first kill makes one icicle and one stack.
            Assert.Equal(1, body.GetBuffCount(frostRelic));
            // Older icicles with less time left, oldest first; the kill adds a 5 s one.
            R2API.Utils.Reflection.GetFieldValue<System.Collections.Generic.List<float>>(aura, "icicleLifetimes").InsertRange(0, new[] { 0.5f, 1f, 2f, 3f, 4f, 4.5f });
            // This kill makes seven icicles, yet one Frost Relic shows only six stacks; the count
            // holds through 1.5 s and drops to five by 2.5 s.
            aura.OnOwnerKillOther();
            Assert.Equal(6, body.GetBuffCount(frostRelic));
            body.Tick(1.5f);
            Assert.Equal(6, body.GetBuffCount(frostRelic));
            body.Tick(1f);
            Assert.Equal(5, body.GetBuffCount(frostRelic));
        });
    }
}
