// Stand-in for the R2API modding library: language tokens, custom buffs and items registered into
// the stand-in game's catalogs, reflection helpers and the attributes (data only).
using System;
using System.Reflection;
using RoR2;

namespace R2API
{
    public static class LanguageAPI
    {
        public static void Add(string key, string value, string language) => Language.strings[(key, language)] = value;
    }

    public class CustomBuff
    {
        public CustomBuff(BuffDef buffDef) { BuffDef = buffDef; }
        public BuffDef BuffDef { get; }
    }

    public static class BuffAPI
    {
        public static void Add(CustomBuff buff) => BuffCatalog.buffDefs.Add(buff.BuffDef);
    }

    public class CustomItem
    {
        /// <summary>
        /// The display rules are dropped; R2API keeps them so that the item can show on character
        /// models.
        /// </summary>
        public CustomItem(ItemDef itemDef, ItemDisplayRule[] itemDisplayRules) { ItemDef = itemDef; }
        public ItemDef ItemDef { get; }
    }

    public static class ItemAPI
    {
        public static void Add(CustomItem item) => ItemCatalog.itemDefs.Add(item.ItemDef);
    }
}

namespace R2API.Utils
{
    public enum CompatibilityLevel { NoNeedForSync, EveryoneMustHaveMod }
    public enum VersionStrictness { DifferentModVersionsAreOk, EveryoneNeedSameModVersion }

    [AttributeUsage(AttributeTargets.Assembly | AttributeTargets.Class)]
    public class NetworkCompatibility : Attribute
    {
        public NetworkCompatibility(CompatibilityLevel compatibility, VersionStrictness versionStrictness) { }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class R2APISubmoduleDependency : Attribute
    {
        /// <summary>
        /// The submodule names are ignored and every helper here is usable at once; R2API loads
        /// only the submodules named in this attribute.
        /// </summary>
        public R2APISubmoduleDependency(params string[] submodules) { }
    }

    public static class Reflection
    {
        const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic;

        static FieldInfo InstanceField(Type type, string name)
        {
            for (; type != null; type = type.BaseType)
            {
                var field = type.GetField(name, Any | BindingFlags.Instance | BindingFlags.DeclaredOnly);
                if (field != null) return field;
            }
            throw new MissingFieldException(name);
        }

        public static T GetFieldValue<T>(this object instance, string fieldName) =>
            (T)InstanceField(instance.GetType(), fieldName).GetValue(instance);

        public static void SetFieldValue<T>(this object instance, string fieldName, T value) =>
            InstanceField(instance.GetType(), fieldName).SetValue(instance, value);

        public static void SetFieldValue<T>(this Type staticType, string fieldName, T value) =>
            (staticType.GetField(fieldName, Any | BindingFlags.Static) ?? throw new MissingFieldException(fieldName)).SetValue(null, value);
    }
}
