// Stand-in for the game's entity states (namespace EntityStates): the states that the plug-in
// hooks or times. A state runs on its outer EntityStateMachine; the host side sets outer and
// calls OnEnter and OnExit as the game would.
using RoR2;
using H = global::On.EntityStates;

namespace EntityStates
{
    public class EntityState
    {
        public EntityStateMachine outer;
        public virtual void OnEnter() { }
        public virtual void OnExit() { }
    }

    public class GhostUtilitySkillState : EntityState
    {
        public static float baseDuration = 3f;
        /// <summary>
        /// The vanilla bodies are empty, so entering and leaving this state only runs the hooks;
        /// the game's state changes the body on enter and restores it on exit.
        /// </summary>
        public override void OnEnter() => H.GhostUtilitySkillState.onEnter.Chain<H.GhostUtilitySkillState.orig_OnEnter>(s => { }, (h, o) => s => h(o, s))(this);
        public override void OnExit() => H.GhostUtilitySkillState.onExit.Chain<H.GhostUtilitySkillState.orig_OnExit>(s => { }, (h, o) => s => h(o, s))(this);
    }

    public class FrozenState : EntityState
    {
        /// <summary>
        /// This is only stored: nothing here counts it down or leaves the state, whereas the game's
        /// frozen state exits once this time has passed.
        /// </summary>
        public float freezeDuration;
        public override void OnEnter() => H.FrozenState.onEnter.Chain<H.FrozenState.orig_OnEnter>(s => { }, (h, o) => s => h(o, s))(this);
        public override void OnExit() => H.FrozenState.onExit.Chain<H.FrozenState.orig_OnExit>(s => { }, (h, o) => s => h(o, s))(this);
    }

    public class GenericCharacterMain : EntityState
    {
        public static void ApplyJumpVelocity(CharacterMotor characterMotor, CharacterBody characterBody, float horizontalBonus, float verticalBonus, bool vault = false) =>
            H.GenericCharacterMain.applyJumpVelocity.Chain<H.GenericCharacterMain.orig_ApplyJumpVelocity>((m, b, x, y, v) => { }, (h, o) => (m, b, x, y, v) => h(o, m, b, x, y, v))(characterMotor, characterBody, horizontalBonus, verticalBonus, vault);
    }
}

namespace EntityStates.Croco
{
    public class Spawn : EntityState
    {
        public override void OnEnter() => H.Croco.Spawn.onEnter.Chain<H.Croco.Spawn.orig_OnEnter>(s => { }, (h, o) => s => h(o, s))(this);
        public override void OnExit() => H.Croco.Spawn.onExit.Chain<H.Croco.Spawn.orig_OnExit>(s => { }, (h, o) => s => h(o, s))(this);
    }
}

namespace EntityStates.Duplicator
{
    public class Duplicating : EntityState
    {
        public static float initialDelayDuration = 1.5f;
        public static float timeBetweenStartAndDropDroplet = 1.33f;
        public void DropDroplet() => H.Duplicator.Duplicating.dropDroplet.Chain<H.Duplicator.Duplicating.orig_DropDroplet>(s => { }, (h, o) => s => h(o, s))(this);
    }
}

namespace EntityStates.Scrapper
{
    public class WaitToBeginScrapping : EntityState { public static float duration = 1.5f; }
    public class Scrapping : EntityState { public static float duration = 1f; }
    public class ScrappingToIdle : EntityState { public static float duration = 0.5f; }
}

namespace EntityStates.GlobalSkills.LunarDetonator
{
    public class Detonate : EntityState
    {
        public override void OnEnter() => H.GlobalSkills.LunarDetonator.Detonate.onEnter.Chain<H.GlobalSkills.LunarDetonator.Detonate.orig_OnEnter>(s => { }, (h, o) => s => h(o, s))(this);
    }
}

namespace EntityStates.Headstompers
{
    public class BaseHeadstompersState : EntityState
    {
        public override void OnEnter() => H.Headstompers.BaseHeadstompersState.onEnter.Chain<H.Headstompers.BaseHeadstompersState.orig_OnEnter>(s => { }, (h, o) => s => h(o, s))(this);
    }

    public class HeadstompersIdle : BaseHeadstompersState { }
    public class HeadstompersCooldown : BaseHeadstompersState { }
}

namespace EntityStates.Missions.Arena.NullWard
{
    public class Active : EntityState
    {
        public override void OnEnter() => H.Missions.Arena.NullWard.Active.onEnter.Chain<H.Missions.Arena.NullWard.Active.orig_OnEnter>(s => { }, (h, o) => s => h(o, s))(this);
    }

    public class Complete : EntityState
    {
        public override void OnEnter() => H.Missions.Arena.NullWard.Complete.onEnter.Chain<H.Missions.Arena.NullWard.Complete.orig_OnEnter>(s => { }, (h, o) => s => h(o, s))(this);
    }
}
