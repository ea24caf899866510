/// <summary>
/// Mining particle system kinds, unload zone types ending in None, and two reverb settings.
/// </summary>
public enum TMiningParticleSystem {
    THROWER,
    DIGGER,
    MOVEMENT,
    PUSHER
}

public enum UnloadZone {
    Sand,
    Rocks,
    Crusher,
    SandDumper,
    RockDumper,
    SandLoadZone,
    RockLoadZone,
    SandAndRock,
    None
}

public enum T_Reverb {
    Room,
    Container
}
