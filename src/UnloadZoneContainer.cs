/*
 * Cargo container for an unload zone that accepts only matching cargo types. It reports each
 * change of its cargo, divided by 1000, through OnCargoVariationInZone together with its zone.
 * Start sets the capacity from the zone kind.
 */
using UnityEngine;
using UnityEngine.Serialization;

public class UnloadZoneContainer : CCargoContainer
{
    public delegate void CargoVariationInZone(float addedCargo, UnloadZone Zone);
    public event CargoVariationInZone OnCargoVariationInZone = delegate { };
    public UnloadZone _unloadZone;

    [Tooltip("Este parametro solo aplica a los camiones dumper de descarga")]
    [SerializeField, FormerlySerializedAs("MaxCargo")]
    public float zoneMaxCargo = 100f;
    [System.NonSerialized]
    public int id;
    [Tooltip("Este parametro solo aplica a los camiones dumper de descarga")]
    public bool canBeLoadedWhenFull;
    public float unloadSafeHeight = 5f;

    void Start()
    {
        // The four listed zones use the inspector capacity. Sand, Crusher and any other zone
        // become unlimited and lose the full-load option.
        if (_unloadZone == UnloadZone.SandDumper || _unloadZone == UnloadZone.RockDumper || _unloadZone == UnloadZone.SandAndRock || _unloadZone == UnloadZone.Rocks)
        {
            maxCargo = zoneMaxCargo;
        }
        else
        {
            maxCargo = float.PositiveInfinity;
            canBeLoadedWhenFull = false;
        }

    }

    public void AddCargo(float addCargo, CargoType tCargo)
    {
        // Sand goes to sand zones and rock to rock zones; SandAndRock takes either, and Crusher
        // takes any type. Other calls are ignored.
        if ((tCargo == CargoType.SAND && isSandZone()) || (tCargo == CargoType.ROCK && isRockZone()) || ((tCargo == CargoType.SAND || tCargo == CargoType.ROCK) && _unloadZone == UnloadZone.SandAndRock) || _unloadZone == UnloadZone.Crusher)
        {
            ToTons(base.AddCargo(addCargo, canBeLoadedWhenFull));
        }
    }

    public override void SetCargo(float newCargo)
    {
        // The difference is taken before base.SetCargo changes cargo: going from 2000 to 5000
        // reports 3.
        var diff = ToTons(newCargo - cargo);

        base.SetCargo(newCargo);

        OnCargoVariationInZone(diff, _unloadZone);
    }

    private float ToTons(float value)
    {
        return value / 1000;
    }

    private bool isSandZone()
    {
        return _unloadZone == UnloadZone.SandDumper || _unloadZone == UnloadZone.Sand;
    }

    private bool isRockZone()
    {
        return _unloadZone == UnloadZone.RockDumper || _unloadZone == UnloadZone.Rocks;
    }

    private void OnDisable()
    {
        // Emptying on disable reports the held amount as a negative variation.
        SetCargo(0);
    }
}
