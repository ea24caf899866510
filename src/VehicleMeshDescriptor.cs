/*
 * Swaps the material in one slot of the main skinned mesh to match a skin chosen by id.
 * SetSkinById finds the first skin with that id and records it as CurrentSkin. It then writes that
 * skin's material into the slot given by its materialIndex. Validation requires unique ids, one
 * shared in-range material index and non-null materials, and sets "Everything ok" on success.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class VehicleMeshDescriptor : BaseVehicleDescriptor
{
    [NotNull] public SkinnedMeshRenderer mainSkinnedMesh;
    public List<Skin> skins;

    public Skin CurrentSkin;
    [Serializable]
    public class Skin
    {
        public enum Id
        {
            Default,
            Living,
            Dangerous,
            Divisible,
            Indivisible,
        }

        public Id id;
        [NotNull]
        public Material material;
        [Range(0, 5)] public int materialIndex;
    }
    public void SetSkinById(Skin.Id id)
    {
        // With no match, CurrentSkin becomes null and the mesh keeps its current materials.
        CurrentSkin = skins.FirstOrDefault(s => s.id == id);

        if (ObjectUtil.IsNull(CurrentSkin))
        {
            return;
        }
        ChangeSkin(CurrentSkin);
    }

    private void ChangeSkin(Skin skin)
    {
        ChangeMaterial(skin.material, skin.materialIndex);
    }

    private void ChangeMaterial(Material newMaterial, int index)
    {
        // The renderer only takes the change when a whole array is assigned back, so a copy is
        // edited and then reassigned.
        var aux = (Material[])mainSkinnedMesh.sharedMaterials.Clone();
        aux[index] = newMaterial;
        mainSkinnedMesh.sharedMaterials = aux;
    }

    public override bool ValidateDescriptor()
    {
        if (!base.ValidateDescriptor())
        {
            return false;
        }

        // A null or empty skin list skips the skin checks and still passes.
        if (ObjectUtil.IsNotNull(skins) && skins.Count > 0)
        {
            if (!ValidateUniqueId())
            {
                return false;
            }

            if (!ValidateMaterialIndex())
            {
                return false;
            }

            if (!ValidateMaterialNotNull())
            {
                return false;
            }
        }

        ValidateMsg = "Everything ok";
        return true;
    }

    private bool ValidateUniqueId()
    {
        if (skins.Select(skin => skin.id).Distinct().Count() != skins.Count())
        {
            ValidateMsg = "Duplicated Id in skin list.";
            return false;
        }

        return true;
    }

    private bool ValidateMaterialIndex()
    {
        var meshMaterialCount = mainSkinnedMesh.sharedMaterials.Length;

        foreach (var skin in skins)
        {
            // Only the upper bound is checked. With 3 materials, the largest allowed index is 2.
            if (skin.materialIndex >= meshMaterialCount)
            {
                ValidateMsg = string.Format(
                    "Skin with Id: {0} has a material index: {1}. Mesh {2} maximun material index is {3}.",
                    skin.id, skin.materialIndex, mainSkinnedMesh.name, (meshMaterialCount - 1));
                return false;
            }
        }

        // Every skin must use the same slot. For example, indexes 1, 1, 2 give two distinct values
        // and fail.
        if (skins.Select(skin => skin.materialIndex).Distinct().Count() != 1)
        {
            ValidateMsg = "Not all the material index are equals";
            return false;
        }

        return true;
    }

    private bool ValidateMaterialNotNull()
    {
        foreach (var skin in skins)
        {
            if (skin.material == null)
            {
                ValidateMsg = "Skin Material is null in skin with Id: " + skin.id.ToString() + ".";
                return false;
            }
        }

        return true;
    }
    void OnDestroy()
    {
        // Destroys each material returned by the renderer's materials array when this component is
        // destroyed.
        foreach (var item in mainSkinnedMesh.materials)
        {
            Destroy(item);
        }
    }
}
