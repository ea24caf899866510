/*
 * Spawns a prefab under each pivot listed in the WheelsPivotDescriptor and gives each prefab's
 * renderer a texture offset and a row value. InitializeCreator must run once per descriptor and
 * then calls SetSettings; SetSettings reads _gos by the same index as TransformPivots.
 */
using System.Collections.Generic;
using TellaDor.SimulatorModes;
using UnityEngine;

public class WheelPivotCreator : DescriptorCreators<WheelsPivotDescriptor, WheelPivotCreator>, IDescriptorCreators
{
    List<GameObject> _gos = new List<GameObject>();
    private int _positionX = 1;
    const int MaxPos = 4;

    public override void InitializeCreator(Mode mode)
    {
        // A second initialisation only logs a warning and returns, because the creator flag and
        // the descriptor flag are both checked.
        if (_initialized || Descriptor.IsInitialized)
        {
            Debug.LogWarning($"El descriptor {Descriptor} de {Descriptor.gameObject} se está intentando inicializar y ya está inicializado");
            return;
        }

        _initialized = Descriptor.IsInitialized = true;

        _gos.Clear();

        //metemos este random aqui por temas de eficiencia
        int randomOffset = Random.Range(0, MaxPos);

        // Random.Range with ints excludes the maximum, so the one offset shared by every
        // random-enabled pivot is 0 to 3.
        for (var i = 0; i < Descriptor.TransformPivots.Count; i++)
        {
            if (Descriptor.TransformPivots[i].RandomPositionEnable)
            {
                Descriptor.TransformPivots[i].ObjectPositionY = randomOffset;
            }

            var myList = Descriptor.TransformPivots[i];

            // GoToInstantiate indexes GosToInstiantate; when that list is empty, nothing is
            // spawned.
            if (Descriptor?.GosToInstiantate != null && Descriptor.GosToInstiantate.Count > 0)
                _gos.Add(Object.Instantiate(Descriptor.GosToInstiantate[myList.GoToInstantiate], myList.TransformPivot));
        }

        if (_gos.Count > 0)
            SetSettings();
    }

    public void SetSettings()
    {
        MaterialPropertyBlock materialPropertyBlock = new MaterialPropertyBlock();

        for (var i = 0; i < Descriptor.TransformPivots.Count; i++)
        {
            Renderer r = _gos[i].GetComponent<Renderer>();

            if (r)
            {
                r.GetPropertyBlock(materialPropertyBlock);

                materialPropertyBlock.SetVector("_Offset", WheelsPivotDescriptor.OffsetTextures.OffsetY);
                // The x value is always _positionX, which stays 1, and y is the pivot's row,
                // possibly randomised above.
                materialPropertyBlock.SetVector("_RandomValue", new Vector2(_positionX, Descriptor.TransformPivots[i].ObjectPositionY));

                r.SetPropertyBlock(materialPropertyBlock);
            }
        }
    }
}
