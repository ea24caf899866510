/*
 * Initializes one PlateDescriptor: it instantiates the chosen prefab under each pivot, then sets
 * per-renderer shader values through a MaterialPropertyBlock, so the plate texture offset and
 * random value vary without new materials.
 */
using System.Collections.Generic;
using UnityEngine;

public class PlateCreator : DescriptorCreators<PlateDescriptor,PlateCreator>, IDescriptorCreators
{
    private const int MaxPos = 10;

    private List<GameObject> _gos = new List<GameObject>();

    private int _positionX = 1;

    public override void InitializeCreator(TellaDor.SimulatorModes.Mode mode)
    {
        // Both the creator flag and the descriptor flag are checked, because a later Instantiate
        // call builds fresh creators for the same descriptor.
        if (_initialized || Descriptor.IsInitialized)
        {
            Debug.LogWarning($"El descriptor {Descriptor} de {Descriptor.gameObject} se está intentando inicializar y ya está inicializado");
            return;
        }

        _initialized = Descriptor.IsInitialized = true;
        
        _gos.Clear();
        
        
        // The int overload excludes MaxPos, giving 0 to 9; every pivot with RandomPositionEnable
        // gets this same value, written into the descriptor's data.
        int randomPos = UnityEngine.Random.Range(0, MaxPos);

        for (int i = 0; i < Descriptor.TransformPivots.Count; i++)
        {
            if (Descriptor.TransformPivots[i].RandomPositionEnable)
            {
                Descriptor.TransformPivots[i].ObjectPositionY = randomPos;
            }

            VehicleTextureDescriptor.MyList currentMyList = Descriptor.TransformPivots[i];

            _gos.Add(GameObject.Instantiate(Descriptor.GosToInstiantate[currentMyList.GoToInstantiate],
                                            currentMyList.TransformPivot
                     )
            );
            
        }

        SetSettings();
    }

    public void SetSettings()
    {
        MaterialPropertyBlock materialPropertyBlock = new MaterialPropertyBlock();

        // _gos[i] belongs to pivot i because both were filled in the same loop, so SetSettings
        // needs InitializeCreator to have run first.
        for (int i = 0; i < Descriptor.TransformPivots.Count; i++)
        {
            Renderer renderer = _gos[i].GetComponent<Renderer>();
            
            if (renderer)
            {
                // Loads this renderer's current block into the shared instance before editing it.
                renderer.GetPropertyBlock(materialPropertyBlock);
                // For example, column TWO and row MOTORBIKE give an _Offset of (0.5, 0.2).
                materialPropertyBlock.SetVector("_Offset",
                                                new Vector2(
                                                            PlateDescriptor.OffsetTextures.OffsetX[
                                                                Descriptor.ColumnTexture],
                                                            PlateDescriptor.OffsetTextures.OffsetY[
                                                                Descriptor.RowOffsetTexture]
                                                           )
                );
                materialPropertyBlock.SetVector("_RandomValue", new Vector2(_positionX, Descriptor.TransformPivots[i].ObjectPositionY));
                renderer.SetPropertyBlock(materialPropertyBlock);
            }
        }
    }
}
