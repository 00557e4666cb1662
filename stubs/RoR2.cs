// Stand-in for the game (namespace RoR2): the types and members that the plug-in names, with the
// state behind them. A hooked method runs through its hooks in On.*, down to a vanilla body that
// does only what the plug-in relies on; the host side drives the game by calling those methods.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Networking;

namespace RoR2
{
    public enum ItemIndex { None = -1 }
    public enum EquipmentIndex { None = -1 }
    public enum ItemTier { Tier1, Tier2, Tier3, Lunar, Boss, NoTier }
    public enum ItemTag { WorldUnique }
    public enum CostTypeIndex { None, Money, PercentHealth, LunarCoin, WhiteItem, GreenItem, RedItem, Equipment, TreasureCacheItem }

    public struct ItemDisplayRule { }

    public struct PickupIndex
    {
        public int value;
    }

    public class ItemDef : ScriptableObject
    {
        public string nameToken, pickupToken, descriptionToken, loreToken;
        public ItemTier tier;
        public Sprite pickupIconSprite;
        public GameObject pickupModelPrefab;
        public bool hidden, canRemove = true;
        public ItemTag[] tags = new ItemTag[0];
    }

    public class EquipmentDef : ScriptableObject
    {
        /// <summary>
        /// Registering on construction happens only in this stub; the game fills EquipmentCatalog
        /// from the content loaded when the catalog initialises, not from each new EquipmentDef.
        /// </summary>
        public EquipmentDef() { EquipmentCatalog.equipmentList.Add(this); }
        public string descriptionToken;
        public bool canDrop, isLunar, isBoss;
        public ColorCatalog.ColorIndex colorIndex = ColorCatalog.ColorIndex.Equipment;
        public Sprite pickupIconSprite;
    }

    public class BuffDef : ScriptableObject
    {
        public Sprite iconSprite;
        public Color buffColor = new Color(1f, 1f, 1f);
        public bool isDebuff, canStack;
    }

    public class UnlockableDef : ScriptableObject { }

    public class SceneDef : ScriptableObject
    {
        public string baseSceneName;
    }

    public class GameEndingDef : ScriptableObject
    {
        public string endingTextToken;
        public Color backgroundColor, foregroundColor;
    }

    public class SpawnCard : ScriptableObject { }
    public class InteractableSpawnCard : SpawnCard { }

    public class ExplicitPickupDropTable : ScriptableObject
    {
        public struct Entry
        {
            public string pickupName;
            public float pickupWeight;
        }

        public Entry[] entries = new Entry[0];
    }

    // The game's catalogs, readable by the host side.
    public static class BuffCatalog
    {
        public static readonly List<BuffDef> buffDefs = new List<BuffDef>();
    }

    public static class ItemCatalog
    {
        public static readonly List<ItemDef> itemDefs = new List<ItemDef>();
    }

    public static class EquipmentCatalog
    {
        // Every EquipmentDef alive, in the order made.
        public static readonly List<EquipmentDef> equipmentList = new List<EquipmentDef>();
        public static int equipmentCount => equipmentList.Count;
        /// <summary>
        /// An index outside the list, EquipmentIndex.None included, throws here; the game's
        /// GetEquipmentDef gives null for it.
        /// </summary>
        public static EquipmentDef GetEquipmentDef(EquipmentIndex equipmentIndex) => equipmentList[(int)equipmentIndex];
    }

    public static class ColorCatalog
    {
        public enum ColorIndex { None, Tier1Item, Tier2Item, Tier3Item, LunarItem, Equipment, BossItem }

        /// <summary>
        /// Only three indices get their own colour here and every other one gives white, while the
        /// game gives each item tier its own colour, such as green and red for the second and third
        /// tiers.
        /// </summary>
        public static Color32 GetColor(ColorIndex colorIndex) =>
            colorIndex == ColorIndex.Equipment ? new Color32(0xFF, 0x80, 0x00, 0xFF)
            : colorIndex == ColorIndex.LunarItem ? new Color32(0x30, 0x7F, 0xFF, 0xFF)
            : colorIndex == ColorIndex.BossItem ? new Color32(0xFF, 0xEB, 0x04, 0xFF)
            : new Color32(0xFF, 0xFF, 0xFF, 0xFF);
    }

    public class PickupDef
    {
        public string internalName;
        public GameObject dropletDisplayPrefab;
        public Color baseColor, darkColor;
        public bool isLunar, isBoss;
    }

    public static class PickupCatalog
    {
        static readonly List<PickupDef> pickupDefs = new List<PickupDef>();

        // One PickupDef per pickup name, made on first request, each with its own droplet.
        public static PickupIndex FindPickupIndex(string pickupName)
        {
            int at = pickupDefs.FindIndex(p => p.internalName == pickupName);
            if (at < 0)
            {
                pickupDefs.Add(new PickupDef { internalName = pickupName, dropletDisplayPrefab = UnityEngine.Resources.Load<GameObject>("PickupDroplets/" + pickupName) });
                at = pickupDefs.Count - 1;
            }
            return new PickupIndex { value = at };
        }

        public static PickupDef GetPickupDef(PickupIndex pickupIndex) => pickupDefs[pickupIndex.value];
    }

    public static class SceneCatalog
    {
        static readonly Dictionary<string, SceneDef> scenes = new Dictionary<string, SceneDef>();
        static readonly Dictionary<string, UnlockableDef> logs = new Dictionary<string, UnlockableDef>();

        /// <summary>
        /// An unknown name makes and caches a new SceneDef here instead of giving null as the game
        /// does.
        /// </summary>
        public static SceneDef GetSceneDefFromSceneName(string sceneName)
        {
            if (!scenes.TryGetValue(sceneName, out var def))
                scenes[sceneName] = def = new SceneDef { name = sceneName, baseSceneName = sceneName };
            return def;
        }

        public static UnlockableDef GetUnlockableLogFromSceneName(string sceneName)
        {
            if (!logs.TryGetValue(sceneName, out var def))
                logs[sceneName] = def = new UnlockableDef { name = "Logs.Stages." + sceneName };
            return def;
        }
    }

    // The game's language lookup: what each token reads in each language.
    public static class Language
    {
        internal static readonly Dictionary<(string, string), string> strings = new Dictionary<(string, string), string>();

        public static string GetString(string token, string language) => strings.TryGetValue((token, language), out var text) ? text : token;
    }

    public static class RoR2Content
    {
        public static class Items
        {
            public static readonly ItemDef LunarUtilityReplacement = UnityEngine.Resources.Load<ItemDef>("itemdefs/LunarUtilityReplacement");
            public static readonly ItemDef SprintArmor = UnityEngine.Resources.Load<ItemDef>("itemdefs/SprintArmor");
            public static readonly ItemDef Feather = UnityEngine.Resources.Load<ItemDef>("itemdefs/Feather");
            public static readonly ItemDef FallBoots = UnityEngine.Resources.Load<ItemDef>("itemdefs/FallBoots");
            public static readonly ItemDef Icicle = UnityEngine.Resources.Load<ItemDef>("itemdefs/Icicle");
        }
    }

    public static class Util
    {
        static uint lastSoundId;

        // The sound engine's stand-in: says which event plays on which object.
        public static uint PlaySound(string soundString, GameObject gameObject)
        {
            Console.WriteLine($"[Sound] {soundString} on {gameObject.name}");
            return ++lastSoundId;
        }
    }

    public class Interactor : MonoBehaviour { }
    public class EntityStateMachine : MonoBehaviour { }
    public class DeathRewards : MonoBehaviour { public UnlockableDef logUnlockableDef; }
    public class PingInfoProvider : MonoBehaviour { public Sprite pingIconOverride; }
    public class GenericDisplayNameProvider : MonoBehaviour { }
    public class DummyPingableInteraction : MonoBehaviour { }
    public class UnlockableGranter : MonoBehaviour { }
    public class GameObjectUnlockableFilter : MonoBehaviour { }
    public class RandomizeSplatBias : MonoBehaviour { }
    public class HoldoutZoneController : MonoBehaviour { }
    public class PositionIndicator : MonoBehaviour { public Transform targetTransform; }
    public class GenericPickupController : MonoBehaviour { public PickupIndex pickupIndex; }

    public class Highlight : MonoBehaviour
    {
        public enum HighlightColor { interactive, teleporter, pickup, unavailable }
        public PickupIndex pickupIndex;
        public HighlightColor highlightColor;
        public bool isOn;
    }

    public class SeerStationController : MonoBehaviour
    {
        public SceneDef targetScene;
        public void SetTargetScene(SceneDef sceneDef) => targetScene = sceneDef;
    }

    public class GivePickupsOnStart : MonoBehaviour
    {
        public struct ItemInfo
        {
            public string itemString;
            public int count;
        }

        public ItemInfo[] itemInfos = new ItemInfo[0];

        public void Start()
        {
            foreach (var info in itemInfos)
                GetComponent<Inventory>().GiveItem(UnityEngine.Resources.Load<ItemDef>("itemdefs/" + info.itemString), info.count);
        }
    }

    public class Inventory : MonoBehaviour
    {
        readonly Dictionary<ItemDef, int> items = new Dictionary<ItemDef, int>();
        public void GiveItem(ItemDef itemDef, int count = 1) => items[itemDef] = GetItemCount(itemDef) + count;
        public int GetItemCount(ItemDef itemDef) => items.TryGetValue(itemDef, out var count) ? count : 0;
    }

    public class CharacterBody : MonoBehaviour
    {
        public Texture portraitIcon;
        public string baseNameToken, subtitleNameToken;
        public int baseJumpCount = 1;
        readonly Dictionary<BuffDef, int> buffs = new Dictionary<BuffDef, int>();
        readonly List<(BuffDef buff, float timer)> timedBuffs = new List<(BuffDef, float)>();

        public Inventory inventory => GetComponent<Inventory>() ?? gameObject.AddComponent<Inventory>();

        public void OnSprintStart() => On.RoR2.CharacterBody.onSprintStart.Chain<On.RoR2.CharacterBody.orig_OnSprintStart>(s => { }, (h, o) => s => h(o, s))(this);
        public void OnSprintStop() => On.RoR2.CharacterBody.onSprintStop.Chain<On.RoR2.CharacterBody.orig_OnSprintStop>(s => { }, (h, o) => s => h(o, s))(this);
        public void AddHelfireDuration(float duration) =>
            On.RoR2.CharacterBody.addHelfireDuration.Chain<On.RoR2.CharacterBody.orig_AddHelfireDuration>((s, d) => { }, (h, o) => (s, d) => h(o, s, d))(this, duration);

        public int GetBuffCount(BuffDef buffDef) => buffs.TryGetValue(buffDef, out var count) ? count : 0;

        // A buff that can't stack never has more than one stack.
        public void AddBuff(BuffDef buffDef)
        {
            if (buffDef.canStack || GetBuffCount(buffDef) == 0) buffs[buffDef] = GetBuffCount(buffDef) + 1;
        }

        public void RemoveBuff(BuffDef buffDef)
        {
            if (GetBuffCount(buffDef) > 0) buffs[buffDef] = GetBuffCount(buffDef) - 1;
        }

        // A stackable buff gets a new timed stack; one that can't stack keeps one stack and the
        // longer timer.
        public void AddTimedBuff(BuffDef buffDef, float duration)
        {
            int at = timedBuffs.FindIndex(t => t.buff == buffDef);
            if (!buffDef.canStack && at >= 0)
            {
                timedBuffs[at] = (buffDef, Math.Max(timedBuffs[at].timer, duration));
                return;
            }
            timedBuffs.Add((buffDef, duration));
            AddBuff(buffDef);
        }

        public void ClearTimedBuffs(BuffDef buffDef)
        {
            foreach (var timed in timedBuffs.Where(t => t.buff == buffDef).ToList())
            {
                timedBuffs.Remove(timed);
                RemoveBuff(buffDef);
            }
        }

        // The clock: counts the timed stacks down and drops those whose time is up.
        public void Tick(float deltaTime)
        {
            // Timed stacks run down only when the host calls Tick; the game counts them down by
            // itself on each fixed update.
            for (int i = 0; i < timedBuffs.Count; i++) timedBuffs[i] = (timedBuffs[i].buff, timedBuffs[i].timer - deltaTime);
            foreach (var timed in timedBuffs.Where(t => t.timer <= 0f).ToList())
            {
                timedBuffs.Remove(timed);
                RemoveBuff(timed.buff);
            }
        }

        public class HeadstomperItemBehavior : MonoBehaviour
        {
            public CharacterBody body;
            public void OnDisable() => On.RoR2.CharacterBody.HeadstomperItemBehavior.onDisable.Chain<On.RoR2.CharacterBody.HeadstomperItemBehavior.orig_OnDisable>(s => { }, (h, o) => s => h(o, s))(this);
        }
    }

    public class CharacterMotor : MonoBehaviour
    {
        public int jumpCount;
        public void OnLanded() => On.RoR2.CharacterMotor.onLanded.Chain<On.RoR2.CharacterMotor.orig_OnLanded>(s => s.jumpCount = 0, (h, o) => s => h(o, s))(this);
    }

    public class HealthComponent : MonoBehaviour
    {
        public float fullShield;
        public CharacterBody body => GetComponent<CharacterBody>();

        /// <summary>
        /// The vanilla body is empty, so no hit time is kept; the game's method records when the
        /// body was last hit.
        /// </summary>
        public void UpdateLastHitTime(float damageValue, Vector3 damagePosition, bool damageIsSilent, GameObject attacker) =>
            On.RoR2.HealthComponent.updateLastHitTime.Chain<On.RoR2.HealthComponent.orig_UpdateLastHitTime>((s, v, p, q, a) => { }, (h, o) => (s, v, p, q, a) => h(o, s, v, p, q, a))(this, damageValue, damagePosition, damageIsSilent, attacker);
    }

    public class JetpackController : MonoBehaviour
    {
        public float duration;
        public void StartFlight() => On.RoR2.JetpackController.startFlight.Chain<On.RoR2.JetpackController.orig_StartFlight>(s => { }, (h, o) => s => h(o, s))(this);
        public void OnDestroy() => On.RoR2.JetpackController.onDestroy.Chain<On.RoR2.JetpackController.orig_OnDestroy>(s => { }, (h, o) => s => h(o, s))(this);
    }

    public class FireballVehicle : MonoBehaviour
    {
        public float duration;

        public void OnPassengerEnter(GameObject passenger) =>
            On.RoR2.FireballVehicle.onPassengerEnter.Chain<On.RoR2.FireballVehicle.orig_OnPassengerEnter>((s, p) => { }, (h, o) => (s, p) => h(o, s, p))(this, passenger);

        public void OnPassengerExit(GameObject passenger) =>
            On.RoR2.FireballVehicle.onPassengerExit.Chain<On.RoR2.FireballVehicle.orig_OnPassengerExit>((s, p) => { }, (h, o) => (s, p) => h(o, s, p))(this, passenger);
    }

    public class IcicleAuraController : MonoBehaviour
    {
        const float icicleDuration = 5f;
        public GameObject owner;
        private List<float> icicleLifetimes = new List<float>();

        public void OnOwnerKillOther() =>
            On.RoR2.IcicleAuraController.onOwnerKillOther.Chain<On.RoR2.IcicleAuraController.orig_OnOwnerKillOther>(s => s.icicleLifetimes.Add(icicleDuration), (h, o) => s => h(o, s))(this);
    }

    public class DotController : MonoBehaviour
    {
        public enum DotIndex { Bleed, Burn, Helfire, PercentBurn, Poison }

        public class DotDef
        {
            public BuffDef associatedBuff;
        }

        // One DotDef per DotIndex.
        public static readonly DotDef[] dotDefs = Enum.GetValues(typeof(DotIndex)).Cast<DotIndex>().Select(i => new DotDef()).ToArray();

        private DotDef GetDotDef(DotIndex dotIndex) => dotDefs[(int)dotIndex];
    }

    public class EffectData
    {
        public Vector3 origin;
        public float genericFloat;
        public uint genericUInt;
        public GameObject networkedObject;
        public void SetNetworkedObjectReference(GameObject networkedObject) => this.networkedObject = networkedObject;
    }

    public class EffectComponent : MonoBehaviour { public EffectData effectData; }

    public static class EffectManager
    {
        /// <summary>
        /// transmit is ignored and nothing reaches clients; in the game an effect spawned with
        /// transmit on the server is also sent to every client.
        /// </summary>
        public static void SpawnEffect(GameObject effectPrefab, EffectData effectData, bool transmit)
        {
            var effect = UnityEngine.Object.Instantiate(effectPrefab, effectData.origin, Quaternion.identity);
            (effect.GetComponent<EffectComponent>() ?? effect.AddComponent<EffectComponent>()).effectData = effectData;
        }
    }

    public class PurchaseInteraction : MonoBehaviour
    {
        public string displayNameToken, contextToken;
        public int cost;
        public CostTypeIndex costType;
        public bool available = true;
        /// <summary>
        /// A plain property here; in the game this is a networked setter that also marks the value
        /// for sending to clients.
        /// </summary>
        public bool Networkavailable { get => available; set => available = value; }

        public void OnInteractionBegin(Interactor activator) =>
            On.RoR2.PurchaseInteraction.onInteractionBegin.Chain<On.RoR2.PurchaseInteraction.orig_OnInteractionBegin>((s, a) => { }, (h, o) => (s, a) => h(o, s, a))(this, activator);

        public static void CreateItemTakenOrb(Vector3 effectOrigin, GameObject targetObject, ItemIndex itemIndex) =>
            On.RoR2.PurchaseInteraction.createItemTakenOrb.Chain<On.RoR2.PurchaseInteraction.orig_CreateItemTakenOrb>(ItemTakenOrb, (h, o) => (e, t, i) => h(o, e, t, i))(effectOrigin, targetObject, itemIndex);

        // The vanilla item-taken orb, on the server only.
        internal static void ItemTakenOrb(Vector3 effectOrigin, GameObject targetObject, ItemIndex itemIndex)
        {
            if (!NetworkServer.active)
            {
                Debug.LogWarning("[Server] CreateItemTakenOrb called on client");
                return;
            }
            var effectData = new EffectData { origin = effectOrigin, genericFloat = 1.5f, genericUInt = (uint)itemIndex + 1U };
            effectData.SetNetworkedObjectReference(targetObject);
            EffectManager.SpawnEffect(UnityEngine.Resources.Load<GameObject>("Prefabs/Effects/OrbEffects/ItemTakenOrbEffect"), effectData, true);
        }
    }

    public class ScrapperController : MonoBehaviour
    {
        public static void CreateItemTakenOrb(Vector3 effectOrigin, GameObject targetObject, ItemIndex itemIndex) =>
            On.RoR2.ScrapperController.createItemTakenOrb.Chain<On.RoR2.ScrapperController.orig_CreateItemTakenOrb>(PurchaseInteraction.ItemTakenOrb, (h, o) => (e, t, i) => h(o, e, t, i))(effectOrigin, targetObject, itemIndex);
    }

    // Each shrine's AddShrineStack sets its refresh timer to the vanilla 2 s.
    public class ShrineBloodBehavior : MonoBehaviour
    {
        /// <summary>
        /// Nothing here counts refreshTimer down, unlike the game, where the shrine's FixedUpdate
        /// counts it down and then makes the shrine usable again.
        /// </summary>
        private float refreshTimer;
        public float goldToPaidHpRatio = 0.5f;
        public void AddShrineStack(Interactor activator) =>
            On.RoR2.ShrineBloodBehavior.addShrineStack.Chain<On.RoR2.ShrineBloodBehavior.orig_AddShrineStack>((s, a) => s.refreshTimer = 2f, (h, o) => (s, a) => h(o, s, a))(this, activator);
    }

    public class ShrineBossBehavior : MonoBehaviour
    {
        private float refreshTimer;
        public void AddShrineStack(Interactor activator) =>
            On.RoR2.ShrineBossBehavior.addShrineStack.Chain<On.RoR2.ShrineBossBehavior.orig_AddShrineStack>((s, a) => s.refreshTimer = 2f, (h, o) => (s, a) => h(o, s, a))(this, activator);
    }

    public class ShrineChanceBehavior : MonoBehaviour
    {
        private float refreshTimer;
        public void AddShrineStack(Interactor activator) =>
            On.RoR2.ShrineChanceBehavior.addShrineStack.Chain<On.RoR2.ShrineChanceBehavior.orig_AddShrineStack>((s, a) => s.refreshTimer = 2f, (h, o) => (s, a) => h(o, s, a))(this, activator);
    }

    public class ShrineCombatBehavior : MonoBehaviour
    {
        private float refreshTimer;
        public void AddShrineStack(Interactor activator) =>
            On.RoR2.ShrineCombatBehavior.addShrineStack.Chain<On.RoR2.ShrineCombatBehavior.orig_AddShrineStack>((s, a) => s.refreshTimer = 2f, (h, o) => (s, a) => h(o, s, a))(this, activator);
    }

    public class ShrineHealingBehavior : MonoBehaviour
    {
        private float refreshTimer;
        public float costMultiplierPerPurchase = 1.5f;
        public void AddShrineStack(Interactor activator) =>
            On.RoR2.ShrineHealingBehavior.addShrineStack.Chain<On.RoR2.ShrineHealingBehavior.orig_AddShrineStack>((s, a) => s.refreshTimer = 2f, (h, o) => (s, a) => h(o, s, a))(this, activator);
    }

    public class ShrineRestackBehavior : MonoBehaviour
    {
        private float refreshTimer;
        public void AddShrineStack(Interactor activator) =>
            On.RoR2.ShrineRestackBehavior.addShrineStack.Chain<On.RoR2.ShrineRestackBehavior.orig_AddShrineStack>((s, a) => s.refreshTimer = 2f, (h, o) => (s, a) => h(o, s, a))(this, activator);
    }

    public class Run : MonoBehaviour
    {
        public const int stagesPerLoop = 5;
        public static Run instance;
        public static event Action<Run> onRunStartGlobal;
        public static event Action<Run> onRunDestroyGlobal;
        public int NetworkstageClearCount;

        public void Start() => On.RoR2.Run.start.Chain<On.RoR2.Run.orig_Start>(s =>
        {
            instance = s;
            onRunStartGlobal?.Invoke(s);
        }, (h, o) => s => h(o, s))(this);

        public void OnDestroy()
        {
            onRunDestroyGlobal?.Invoke(this);
            instance = null;
        }
    }

    public class SceneInfo : MonoBehaviour
    {
        public static SceneInfo instance;
        public SceneDef sceneDef;
        void Awake() => instance = this;
    }

    public class SceneDirector : MonoBehaviour
    {
        public SpawnCard teleporterSpawnCard;
        public void Awake() => On.RoR2.SceneDirector.awake.Chain<On.RoR2.SceneDirector.orig_Awake>(s => { }, (h, o) => s => h(o, s))(this);
        /// <summary>
        /// The vanilla Awake and Start bodies are empty, so no teleporter or interactables are
        /// placed; in the game the scene director places them when it starts.
        /// </summary>
        public void Start() => On.RoR2.SceneDirector.start.Chain<On.RoR2.SceneDirector.orig_Start>(s => { }, (h, o) => s => h(o, s))(this);
    }

    public class Stage : MonoBehaviour
    {
        public void Start() => On.RoR2.Stage.start.Chain<On.RoR2.Stage.orig_Start>(s => { }, (h, o) => s => h(o, s))(this);
    }
}

namespace RoR2.EntityLogic
{
    public class DelayedEvent : MonoBehaviour { }
}

namespace RoR2.Hologram
{
    public class HologramProjector : MonoBehaviour
    {
        public Transform hologramPivot;
        public bool disableHologramRotation;
    }
}

namespace RoR2.CharacterAI
{
    public class AISkillDriver : MonoBehaviour
    {
        public string customName = "";
        public bool shouldFireEquipment;
    }
}

namespace RoR2.UI
{
    public class ChargeIndicatorController : MonoBehaviour
    {
        public HoldoutZoneController holdoutZoneController;
        public Color spriteBaseColor, spriteChargedColor, spriteChargingColor, spriteFlashColor, textBaseColor, textChargingColor;
        SpriteRenderer[] icons;

        // The indicator's one icon.
        public SpriteRenderer[] iconSprites => icons ?? (icons = new[] { gameObject.AddComponent<SpriteRenderer>() });
    }
}

namespace RoR2.UI.LogBook
{
    public class LogBookController : MonoBehaviour
    {
        // What the logbook lists, as read at its last build.
        public static readonly List<(string nameToken, Texture portrait)> bodyEntries = new List<(string, Texture)>();
        public static readonly List<(string name, ColorCatalog.ColorIndex colorIndex)> equipmentEntries = new List<(string, ColorCatalog.ColorIndex)>();

        public static void BuildStaticData() => On.RoR2.UI.LogBook.LogBookController.buildStaticData.Chain<On.RoR2.UI.LogBook.LogBookController.orig_BuildStaticData>(Build, (h, o) => () => h(o))();

        static void Build()
        {
            bodyEntries.Clear();
            equipmentEntries.Clear();
            foreach (var asset in UnityEngine.Resources.assets.Values.OfType<GameObject>())
            {
                var body = asset.GetComponents<CharacterBody>().FirstOrDefault();
                if (body != null && asset.GetComponents<DeathRewards>().FirstOrDefault()?.logUnlockableDef != null)
                    bodyEntries.Add((body.baseNameToken, body.portraitIcon));
            }
            foreach (var equipment in EquipmentCatalog.equipmentList.Where(e => e.canDrop))
                equipmentEntries.Add((equipment.name, equipment.colorIndex));
        }
    }
}
