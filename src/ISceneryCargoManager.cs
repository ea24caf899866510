using System;
using System.Collections.Generic;

/// <summary>
/// The scenery's cargo bookkeeping: how much material is in the vehicle and unloaded where, the
/// load cycles, the unload zones, and the dumpers' load level that the user or the instructor
/// sets.
/// </summary>
public interface ISceneryCargoManager
{
    event Action OnDumpersLoadLevelChanged;
    event Action<float[]> OnUserClearDumpersLoad;

    float CargoInVehicle { get; }
    float SandUnloadedOnDumper { get; }
    float RocksUnloadedOnDumper { get; }
    float SandUnloadedOnGround { get; }
    float RocksUnloadedOnGround { get; }
    float MaterialUnloadedOnCrusher { get; }
    float DumpersLoadLevelSettedFromPI { get; }
    int LoadCyclesCounter { get; }
    float WastedCargo { get; }
    float CargoUnloaded { get; }

    List<UnloadZoneContainer> GetUnloadZoneContainers { get; }
    bool HasAnyZoneChange { get; }

    void SetDumpersEmptyFromUser();
    void SetDumpersLoadLevel0();
    void SetDumpersLoadLevel25();
    void SetDumpersLoadLevel50();
    void SetDumpersLoadLevel75();
    void SetDumpersLoadLevel100();
}
