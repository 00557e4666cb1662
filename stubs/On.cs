// Stand-in for the game's hook assembly (namespace On.*): for each game method that the plug-in
// hooks, a static event of a hook_<Method> delegate whose first parameter is an orig_<Method>.
// The game's method runs through its hooks: the hook added last is called first, with an orig
// that calls the one added before it, down to the method's own vanilla body.
using System;
using System.Collections.Generic;
using UnityEngine;
using G = global::RoR2;
using S = global::EntityStates;

namespace On
{
    /// <summary>
    /// Hooks are kept in a list and wrapped around the body anew on each call of the wrapper
    /// method. HookGen events in the real hook assembly instead apply a runtime detour to the game
    /// method itself. There a hook runs wherever the game calls that method. Here it runs only when
    /// something calls the wrapper method directly.
    /// </summary>
    public sealed class Hooks<THook> where THook : Delegate
    {
        readonly List<THook> hooks = new List<THook>();

        internal void Add(THook hook) => hooks.Add(hook);

        internal void Remove(THook hook)
        {
            int at = hooks.LastIndexOf(hook);
            if (at >= 0) hooks.RemoveAt(at);
        }

        // Binds each hook, first added innermost, around the vanilla body.
        internal TOrig Chain<TOrig>(TOrig vanilla, Func<THook, TOrig, TOrig> bind)
        {
            foreach (var hook in hooks.ToArray()) vanilla = bind(hook, vanilla);
            return vanilla;
        }
    }
}

namespace On.RoR2
{
    /// <summary>
    /// Only the methods that the plug-in hooks have events here; the real hook assembly has an
    /// event for each method of each game type.
    /// </summary>
    public static class Run
    {
        public delegate void orig_Start(G.Run self);
        public delegate void hook_Start(orig_Start orig, G.Run self);
        internal static readonly Hooks<hook_Start> start = new Hooks<hook_Start>();
        public static event hook_Start Start { add => start.Add(value); remove => start.Remove(value); }
    }

    public static class SceneDirector
    {
        public delegate void orig_Start(G.SceneDirector self);
        public delegate void hook_Start(orig_Start orig, G.SceneDirector self);
        internal static readonly Hooks<hook_Start> start = new Hooks<hook_Start>();
        public static event hook_Start Start { add => start.Add(value); remove => start.Remove(value); }

        public delegate void orig_Awake(G.SceneDirector self);
        public delegate void hook_Awake(orig_Awake orig, G.SceneDirector self);
        internal static readonly Hooks<hook_Awake> awake = new Hooks<hook_Awake>();
        public static event hook_Awake Awake { add => awake.Add(value); remove => awake.Remove(value); }
    }

    public static class Stage
    {
        public delegate void orig_Start(G.Stage self);
        public delegate void hook_Start(orig_Start orig, G.Stage self);
        internal static readonly Hooks<hook_Start> start = new Hooks<hook_Start>();
        public static event hook_Start Start { add => start.Add(value); remove => start.Remove(value); }
    }

    public static class PurchaseInteraction
    {
        public delegate void orig_CreateItemTakenOrb(Vector3 effectOrigin, GameObject targetObject, G.ItemIndex itemIndex);
        public delegate void hook_CreateItemTakenOrb(orig_CreateItemTakenOrb orig, Vector3 effectOrigin, GameObject targetObject, G.ItemIndex itemIndex);
        internal static readonly Hooks<hook_CreateItemTakenOrb> createItemTakenOrb = new Hooks<hook_CreateItemTakenOrb>();
        public static event hook_CreateItemTakenOrb CreateItemTakenOrb { add => createItemTakenOrb.Add(value); remove => createItemTakenOrb.Remove(value); }

        public delegate void orig_OnInteractionBegin(G.PurchaseInteraction self, G.Interactor activator);
        public delegate void hook_OnInteractionBegin(orig_OnInteractionBegin orig, G.PurchaseInteraction self, G.Interactor activator);
        internal static readonly Hooks<hook_OnInteractionBegin> onInteractionBegin = new Hooks<hook_OnInteractionBegin>();
        public static event hook_OnInteractionBegin OnInteractionBegin { add => onInteractionBegin.Add(value); remove => onInteractionBegin.Remove(value); }
    }

    public static class ScrapperController
    {
        public delegate void orig_CreateItemTakenOrb(Vector3 effectOrigin, GameObject targetObject, G.ItemIndex itemIndex);
        public delegate void hook_CreateItemTakenOrb(orig_CreateItemTakenOrb orig, Vector3 effectOrigin, GameObject targetObject, G.ItemIndex itemIndex);
        internal static readonly Hooks<hook_CreateItemTakenOrb> createItemTakenOrb = new Hooks<hook_CreateItemTakenOrb>();
        public static event hook_CreateItemTakenOrb CreateItemTakenOrb { add => createItemTakenOrb.Add(value); remove => createItemTakenOrb.Remove(value); }
    }

    public static class ShrineBloodBehavior
    {
        public delegate void orig_AddShrineStack(G.ShrineBloodBehavior self, G.Interactor activator);
        public delegate void hook_AddShrineStack(orig_AddShrineStack orig, G.ShrineBloodBehavior self, G.Interactor activator);
        internal static readonly Hooks<hook_AddShrineStack> addShrineStack = new Hooks<hook_AddShrineStack>();
        public static event hook_AddShrineStack AddShrineStack { add => addShrineStack.Add(value); remove => addShrineStack.Remove(value); }
    }

    public static class ShrineBossBehavior
    {
        public delegate void orig_AddShrineStack(G.ShrineBossBehavior self, G.Interactor activator);
        public delegate void hook_AddShrineStack(orig_AddShrineStack orig, G.ShrineBossBehavior self, G.Interactor activator);
        internal static readonly Hooks<hook_AddShrineStack> addShrineStack = new Hooks<hook_AddShrineStack>();
        public static event hook_AddShrineStack AddShrineStack { add => addShrineStack.Add(value); remove => addShrineStack.Remove(value); }
    }

    public static class ShrineChanceBehavior
    {
        public delegate void orig_AddShrineStack(G.ShrineChanceBehavior self, G.Interactor activator);
        public delegate void hook_AddShrineStack(orig_AddShrineStack orig, G.ShrineChanceBehavior self, G.Interactor activator);
        internal static readonly Hooks<hook_AddShrineStack> addShrineStack = new Hooks<hook_AddShrineStack>();
        public static event hook_AddShrineStack AddShrineStack { add => addShrineStack.Add(value); remove => addShrineStack.Remove(value); }
    }

    public static class ShrineCombatBehavior
    {
        public delegate void orig_AddShrineStack(G.ShrineCombatBehavior self, G.Interactor activator);
        public delegate void hook_AddShrineStack(orig_AddShrineStack orig, G.ShrineCombatBehavior self, G.Interactor activator);
        internal static readonly Hooks<hook_AddShrineStack> addShrineStack = new Hooks<hook_AddShrineStack>();
        public static event hook_AddShrineStack AddShrineStack { add => addShrineStack.Add(value); remove => addShrineStack.Remove(value); }
    }

    public static class ShrineHealingBehavior
    {
        public delegate void orig_AddShrineStack(G.ShrineHealingBehavior self, G.Interactor activator);
        public delegate void hook_AddShrineStack(orig_AddShrineStack orig, G.ShrineHealingBehavior self, G.Interactor activator);
        internal static readonly Hooks<hook_AddShrineStack> addShrineStack = new Hooks<hook_AddShrineStack>();
        public static event hook_AddShrineStack AddShrineStack { add => addShrineStack.Add(value); remove => addShrineStack.Remove(value); }
    }

    public static class ShrineRestackBehavior
    {
        public delegate void orig_AddShrineStack(G.ShrineRestackBehavior self, G.Interactor activator);
        public delegate void hook_AddShrineStack(orig_AddShrineStack orig, G.ShrineRestackBehavior self, G.Interactor activator);
        internal static readonly Hooks<hook_AddShrineStack> addShrineStack = new Hooks<hook_AddShrineStack>();
        public static event hook_AddShrineStack AddShrineStack { add => addShrineStack.Add(value); remove => addShrineStack.Remove(value); }
    }

    public static class CharacterBody
    {
        public delegate void orig_OnSprintStart(G.CharacterBody self);
        public delegate void hook_OnSprintStart(orig_OnSprintStart orig, G.CharacterBody self);
        internal static readonly Hooks<hook_OnSprintStart> onSprintStart = new Hooks<hook_OnSprintStart>();
        public static event hook_OnSprintStart OnSprintStart { add => onSprintStart.Add(value); remove => onSprintStart.Remove(value); }

        public delegate void orig_OnSprintStop(G.CharacterBody self);
        public delegate void hook_OnSprintStop(orig_OnSprintStop orig, G.CharacterBody self);
        internal static readonly Hooks<hook_OnSprintStop> onSprintStop = new Hooks<hook_OnSprintStop>();
        public static event hook_OnSprintStop OnSprintStop { add => onSprintStop.Add(value); remove => onSprintStop.Remove(value); }

        public delegate void orig_AddHelfireDuration(G.CharacterBody self, float duration);
        public delegate void hook_AddHelfireDuration(orig_AddHelfireDuration orig, G.CharacterBody self, float duration);
        internal static readonly Hooks<hook_AddHelfireDuration> addHelfireDuration = new Hooks<hook_AddHelfireDuration>();
        public static event hook_AddHelfireDuration AddHelfireDuration { add => addHelfireDuration.Add(value); remove => addHelfireDuration.Remove(value); }

        public static class HeadstomperItemBehavior
        {
            public delegate void orig_OnDisable(G.CharacterBody.HeadstomperItemBehavior self);
            public delegate void hook_OnDisable(orig_OnDisable orig, G.CharacterBody.HeadstomperItemBehavior self);
            internal static readonly Hooks<hook_OnDisable> onDisable = new Hooks<hook_OnDisable>();
            public static event hook_OnDisable OnDisable { add => onDisable.Add(value); remove => onDisable.Remove(value); }
        }
    }

    public static class CharacterMotor
    {
        public delegate void orig_OnLanded(G.CharacterMotor self);
        public delegate void hook_OnLanded(orig_OnLanded orig, G.CharacterMotor self);
        internal static readonly Hooks<hook_OnLanded> onLanded = new Hooks<hook_OnLanded>();
        public static event hook_OnLanded OnLanded { add => onLanded.Add(value); remove => onLanded.Remove(value); }
    }

    public static class FireballVehicle
    {
        public delegate void orig_OnPassengerEnter(G.FireballVehicle self, GameObject passenger);
        public delegate void hook_OnPassengerEnter(orig_OnPassengerEnter orig, G.FireballVehicle self, GameObject passenger);
        internal static readonly Hooks<hook_OnPassengerEnter> onPassengerEnter = new Hooks<hook_OnPassengerEnter>();
        public static event hook_OnPassengerEnter OnPassengerEnter { add => onPassengerEnter.Add(value); remove => onPassengerEnter.Remove(value); }

        public delegate void orig_OnPassengerExit(G.FireballVehicle self, GameObject passenger);
        public delegate void hook_OnPassengerExit(orig_OnPassengerExit orig, G.FireballVehicle self, GameObject passenger);
        internal static readonly Hooks<hook_OnPassengerExit> onPassengerExit = new Hooks<hook_OnPassengerExit>();
        public static event hook_OnPassengerExit OnPassengerExit { add => onPassengerExit.Add(value); remove => onPassengerExit.Remove(value); }
    }

    public static class HealthComponent
    {
        public delegate void orig_UpdateLastHitTime(G.HealthComponent self, float damageValue, Vector3 damagePosition, bool damageIsSilent, GameObject attacker);
        public delegate void hook_UpdateLastHitTime(orig_UpdateLastHitTime orig, G.HealthComponent self, float damageValue, Vector3 damagePosition, bool damageIsSilent, GameObject attacker);
        internal static readonly Hooks<hook_UpdateLastHitTime> updateLastHitTime = new Hooks<hook_UpdateLastHitTime>();
        public static event hook_UpdateLastHitTime UpdateLastHitTime { add => updateLastHitTime.Add(value); remove => updateLastHitTime.Remove(value); }
    }

    public static class IcicleAuraController
    {
        public delegate void orig_OnOwnerKillOther(G.IcicleAuraController self);
        public delegate void hook_OnOwnerKillOther(orig_OnOwnerKillOther orig, G.IcicleAuraController self);
        internal static readonly Hooks<hook_OnOwnerKillOther> onOwnerKillOther = new Hooks<hook_OnOwnerKillOther>();
        public static event hook_OnOwnerKillOther OnOwnerKillOther { add => onOwnerKillOther.Add(value); remove => onOwnerKillOther.Remove(value); }
    }

    public static class JetpackController
    {
        public delegate void orig_StartFlight(G.JetpackController self);
        public delegate void hook_StartFlight(orig_StartFlight orig, G.JetpackController self);
        internal static readonly Hooks<hook_StartFlight> startFlight = new Hooks<hook_StartFlight>();
        public static event hook_StartFlight StartFlight { add => startFlight.Add(value); remove => startFlight.Remove(value); }

        public delegate void orig_OnDestroy(G.JetpackController self);
        public delegate void hook_OnDestroy(orig_OnDestroy orig, G.JetpackController self);
        internal static readonly Hooks<hook_OnDestroy> onDestroy = new Hooks<hook_OnDestroy>();
        public static event hook_OnDestroy OnDestroy { add => onDestroy.Add(value); remove => onDestroy.Remove(value); }
    }
}

namespace On.RoR2.UI.LogBook
{
    public static class LogBookController
    {
        public delegate void orig_BuildStaticData();
        public delegate void hook_BuildStaticData(orig_BuildStaticData orig);
        internal static readonly Hooks<hook_BuildStaticData> buildStaticData = new Hooks<hook_BuildStaticData>();
        public static event hook_BuildStaticData BuildStaticData { add => buildStaticData.Add(value); remove => buildStaticData.Remove(value); }
    }
}

namespace On.EntityStates
{
    public static class FrozenState
    {
        public delegate void orig_OnEnter(S.FrozenState self);
        public delegate void hook_OnEnter(orig_OnEnter orig, S.FrozenState self);
        internal static readonly Hooks<hook_OnEnter> onEnter = new Hooks<hook_OnEnter>();
        public static event hook_OnEnter OnEnter { add => onEnter.Add(value); remove => onEnter.Remove(value); }

        public delegate void orig_OnExit(S.FrozenState self);
        public delegate void hook_OnExit(orig_OnExit orig, S.FrozenState self);
        internal static readonly Hooks<hook_OnExit> onExit = new Hooks<hook_OnExit>();
        public static event hook_OnExit OnExit { add => onExit.Add(value); remove => onExit.Remove(value); }
    }

    public static class GhostUtilitySkillState
    {
        public delegate void orig_OnEnter(S.GhostUtilitySkillState self);
        public delegate void hook_OnEnter(orig_OnEnter orig, S.GhostUtilitySkillState self);
        internal static readonly Hooks<hook_OnEnter> onEnter = new Hooks<hook_OnEnter>();
        public static event hook_OnEnter OnEnter { add => onEnter.Add(value); remove => onEnter.Remove(value); }

        public delegate void orig_OnExit(S.GhostUtilitySkillState self);
        public delegate void hook_OnExit(orig_OnExit orig, S.GhostUtilitySkillState self);
        internal static readonly Hooks<hook_OnExit> onExit = new Hooks<hook_OnExit>();
        public static event hook_OnExit OnExit { add => onExit.Add(value); remove => onExit.Remove(value); }
    }

    public static class GenericCharacterMain
    {
        public delegate void orig_ApplyJumpVelocity(G.CharacterMotor characterMotor, G.CharacterBody characterBody, float horizontalBonus, float verticalBonus, bool vault);
        public delegate void hook_ApplyJumpVelocity(orig_ApplyJumpVelocity orig, G.CharacterMotor characterMotor, G.CharacterBody characterBody, float horizontalBonus, float verticalBonus, bool vault);
        internal static readonly Hooks<hook_ApplyJumpVelocity> applyJumpVelocity = new Hooks<hook_ApplyJumpVelocity>();
        public static event hook_ApplyJumpVelocity ApplyJumpVelocity { add => applyJumpVelocity.Add(value); remove => applyJumpVelocity.Remove(value); }
    }
}

namespace On.EntityStates.Croco
{
    public static class Spawn
    {
        public delegate void orig_OnEnter(S.Croco.Spawn self);
        public delegate void hook_OnEnter(orig_OnEnter orig, S.Croco.Spawn self);
        internal static readonly Hooks<hook_OnEnter> onEnter = new Hooks<hook_OnEnter>();
        public static event hook_OnEnter OnEnter { add => onEnter.Add(value); remove => onEnter.Remove(value); }

        public delegate void orig_OnExit(S.Croco.Spawn self);
        public delegate void hook_OnExit(orig_OnExit orig, S.Croco.Spawn self);
        internal static readonly Hooks<hook_OnExit> onExit = new Hooks<hook_OnExit>();
        public static event hook_OnExit OnExit { add => onExit.Add(value); remove => onExit.Remove(value); }
    }
}

namespace On.EntityStates.Duplicator
{
    public static class Duplicating
    {
        public delegate void orig_DropDroplet(S.Duplicator.Duplicating self);
        public delegate void hook_DropDroplet(orig_DropDroplet orig, S.Duplicator.Duplicating self);
        internal static readonly Hooks<hook_DropDroplet> dropDroplet = new Hooks<hook_DropDroplet>();
        public static event hook_DropDroplet DropDroplet { add => dropDroplet.Add(value); remove => dropDroplet.Remove(value); }
    }
}

namespace On.EntityStates.GlobalSkills.LunarDetonator
{
    public static class Detonate
    {
        public delegate void orig_OnEnter(S.GlobalSkills.LunarDetonator.Detonate self);
        public delegate void hook_OnEnter(orig_OnEnter orig, S.GlobalSkills.LunarDetonator.Detonate self);
        internal static readonly Hooks<hook_OnEnter> onEnter = new Hooks<hook_OnEnter>();
        public static event hook_OnEnter OnEnter { add => onEnter.Add(value); remove => onEnter.Remove(value); }
    }
}

namespace On.EntityStates.Headstompers
{
    public static class BaseHeadstompersState
    {
        public delegate void orig_OnEnter(S.Headstompers.BaseHeadstompersState self);
        public delegate void hook_OnEnter(orig_OnEnter orig, S.Headstompers.BaseHeadstompersState self);
        internal static readonly Hooks<hook_OnEnter> onEnter = new Hooks<hook_OnEnter>();
        public static event hook_OnEnter OnEnter { add => onEnter.Add(value); remove => onEnter.Remove(value); }
    }
}

namespace On.EntityStates.Missions.Arena.NullWard
{
    public static class Active
    {
        public delegate void orig_OnEnter(S.Missions.Arena.NullWard.Active self);
        public delegate void hook_OnEnter(orig_OnEnter orig, S.Missions.Arena.NullWard.Active self);
        internal static readonly Hooks<hook_OnEnter> onEnter = new Hooks<hook_OnEnter>();
        public static event hook_OnEnter OnEnter { add => onEnter.Add(value); remove => onEnter.Remove(value); }
    }

    public static class Complete
    {
        public delegate void orig_OnEnter(S.Missions.Arena.NullWard.Complete self);
        public delegate void hook_OnEnter(orig_OnEnter orig, S.Missions.Arena.NullWard.Complete self);
        internal static readonly Hooks<hook_OnEnter> onEnter = new Hooks<hook_OnEnter>();
        public static event hook_OnEnter OnEnter { add => onEnter.Add(value); remove => onEnter.Remove(value); }
    }
}
