/*
 * Unity components that each name one dynamic-object prefab. Every concrete class overrides
 * PrefabName and TMPlaceholderName, mostly with constants inherited from the descriptor base, so
 * code holding a descriptor can get both the simulator prefab name and its TM placeholder name
 * from it. Pallet types share BasePalletDescriptor, which adds a per-instance cargo notification
 * mode. Cones and posts derive directly from BaseDynamicObjectDescriptor and have no such setting.
 * Each class is marked DisallowMultipleComponent, so Unity refuses a second copy of the same
 * descriptor on one GameObject.
 */
using Tellador.DynamicObject.Descriptors;
using UnityEngine;

namespace TellaDor.Cargo
{
    /// <summary>
    /// The empty pallet derives from BasePalletDescriptor, unlike the cone and post below, so it
    /// also carries a CargoNotificationMode.
    /// </summary>
    [DisallowMultipleComponent]
    public class PalletEmptyDescriptor : BasePalletDescriptor
    {
        public override string PrefabName => PALLETAGX_NAME;
        public override string TMPlaceholderName => PALLETAGX_NAME_TM;
    }

    [DisallowMultipleComponent]
    public class ConeDescriptor : BaseDynamicObjectDescriptor
    {
        public override string PrefabName => CONEAGX_NAME;
        public override string TMPlaceholderName => CONEAGX_NAME_TM;
    }

    [DisallowMultipleComponent]
    public class PostDescriptor : BaseDynamicObjectDescriptor
    {
        public override string PrefabName => POSTAGX_NAME;
        public override string TMPlaceholderName => POSTAGX_NAME_TM;
    }

    /// <summary>
    /// The class is abstract, so only concrete pallets can be attached. It overrides no names
    /// itself and leaves PrefabName and TMPlaceholderName to its subclasses.
    /// </summary>
    [DisallowMultipleComponent]
    public abstract class BasePalletDescriptor : BaseDynamicObjectDescriptor
    {
        /// <summary>
        /// As a public field, Unity serializes it, so it can be set per prefab instance in the
        /// Inspector. Nothing in these classes reads it.
        /// </summary>
        public CargoMovedNotificationMode CargoNotificationMode;
    }

    [DisallowMultipleComponent]
    public class PalletBoxBottlesDescriptor : BasePalletDescriptor
    {
        public override string PrefabName => PALLET_BOX_BOTTLES_NAME;
        public override string TMPlaceholderName => PALLET_BOX_BOTTLES_NAME_TM;
    }

    [DisallowMultipleComponent]
    public class PalletBarrelsNormalDescriptor : BasePalletDescriptor
    {
        public override string PrefabName => PALLET_NORMAL_BARRELS_NAME;
        public override string TMPlaceholderName => PALLET_NORMAL_BARRELS_NAME_TM;
    }

    [DisallowMultipleComponent]
    public class PalletBarrelsHeavyDescriptor : BasePalletDescriptor
    {
        public override string PrefabName => PALLET_HEAVY_BARRELS_NAME;
        public override string TMPlaceholderName => PALLET_HEAVY_BARRELS_NAME_TM;
    }

    [DisallowMultipleComponent]
    public class PalletBottlesWrappedDescriptor : BasePalletDescriptor
    {
        public override string PrefabName => PALLET_BOTTLES_WRAPPED_NAME;
        public override string TMPlaceholderName => PALLET_BOTTLES_WRAPPED_NAME_TM;
    }

    [DisallowMultipleComponent]
    public class PalletWaterBottlesWrappedDescriptor : BasePalletDescriptor
    {
        public override string PrefabName => PALLET_WATER_BOTTLES_WRAPPED_NAME;
        public override string TMPlaceholderName => PALLET_WATER_BOTTLES_WRAPPED_NAME_TM;
    }

    [DisallowMultipleComponent]
    public class PalletPackagesMergedNormalDescriptor : BasePalletDescriptor
    {
        public override string PrefabName => PALLET_NORMAL_MERGEDBOXES_NAME;
        /// <summary>
        /// The placeholder is a literal string rather than a constant. The wrapped variant below
        /// returns the same string, so both prefabs resolve to one TM placeholder.
        /// </summary>
        public override string TMPlaceholderName => "Pallet Of Packages (Merged) (Normal Weight)_TM";
    }


    [DisallowMultipleComponent]
    public class PalletPackagesMergedNormalWrappedDescriptor : BasePalletDescriptor
    {
        public override string PrefabName => PALLET_NORMAL_MERGEDBOXES_WRAPPED_NAME;
        public override string TMPlaceholderName => "Pallet Of Packages (Merged) (Normal Weight)_TM";
    }

    [DisallowMultipleComponent]
    public class PalletPackagesMergedHeavyDescriptor : BasePalletDescriptor
    {
        public override string PrefabName => PALLET_HEAVY_MERGEDBOXES_NAME;
        /// <summary>
        /// The heavy merged pallet and its wrapped variant likewise return one shared literal
        /// placeholder name.
        /// </summary>
        public override string TMPlaceholderName => "Pallet Of Packages (Merged) (Heavy Weight)_TM";
    }

    [DisallowMultipleComponent]
    public class PalletPackagesMergedHeavyWrappedDescriptor : BasePalletDescriptor
    {
        public override string PrefabName => PALLET_HEAVY_MERGEDBOXES_WRAPPED_NAME;
        public override string TMPlaceholderName => "Pallet Of Packages (Merged) (Heavy Weight)_TM";
    }

    [DisallowMultipleComponent]
    public class PalletTallPackagesDescriptor : BasePalletDescriptor
    {
        public override string PrefabName => PALLET_TALL_NAME;
        /// <summary>
        /// Both tall variants return this same literal, so only PrefabName tells the plain and
        /// wrapped tall pallets apart.
        /// </summary>
        public override string TMPlaceholderName => "Pallet Of Packages Tall (Merged) (Heavy Weight) Wrapped_TM";
    }

    [DisallowMultipleComponent]
    public class PalletTallPackagesWrappedDescriptor : BasePalletDescriptor
    {
        public override string PrefabName => PALLET_TALL_WRAPPED_NAME;
        public override string TMPlaceholderName => "Pallet Of Packages Tall (Merged) (Heavy Weight) Wrapped_TM";
    }

    [DisallowMultipleComponent]
    public class PalletReelDescriptor : BasePalletDescriptor
    {
        public override string PrefabName => PALLET_REEL_NAME;
        public override string TMPlaceholderName => PALLET_REEL_NAME_TM;
    }

    [DisallowMultipleComponent]
    public class PalletTubesDescriptor : BasePalletDescriptor
    {
        public override string PrefabName => PALLET_TUBES_NAME;
        public override string TMPlaceholderName => PALLET_TUBES_NAME_TM;
    }

    [DisallowMultipleComponent]
    public class Pallet8PackagesDescriptor : BasePalletDescriptor
    {
        public override string PrefabName => PALLET_SPLIT_8BOXES_NAME;
        public override string TMPlaceholderName => PALLET_SPLIT_8BOXES_NAME_TM;
    }
}
