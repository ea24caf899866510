/// <summary>
/// Error groups of the failures of the outside libraries and servers the simulator calls: the
/// installation check and the remote products. The products keep the groups of
/// <see cref="ErrorCodes"/> (2 and 3); the installation check takes the next free group.
/// </summary>
public static class REMOTE_FAILURE_COD
{
    public const int SOCRATES = ErrorCodes.GROUP_SOCRATES;
    public const int PROSIMULADOR = ErrorCodes.GROUP_PRODUCT_PROSIMULADOR;
    public const int SYSTEM_CHECK = 4;
}

/// <summary>
/// Error codes within the <see cref="REMOTE_FAILURE_COD"/> groups, named GROUP__STEP: the step of
/// the call that failed.
/// </summary>
public static class REMOTE_FAILURE_SUBCOD
{
    /// <summary>The installation check library could not be loaded.</summary>
    public const int SYSTEM_CHECK__INITIALIZE = 1;
    /// <summary>The installation check of the simulator could not be run.</summary>
    public const int SYSTEM_CHECK__SIMULATE = 2;
}

/// <summary>
/// Error groups of the answers of the installation check: a nonzero result of the check of the
/// simulator's installation is reported under SimulatorInitialParameters.
/// </summary>
public enum ErrorGroupCodes
{
    SimulatorInitialParameters = 5
}

/// <summary>
/// The program that asks for the installation check when it is not the simulator itself (the
/// simulator passes its configured Product_Id).
/// </summary>
public enum Prod_id_Called
{
    LAUNCHER
}
