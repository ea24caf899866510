/// <summary>
/// Constant string keys for result parameters; the objectives and TM_VARIABLES keys lack the
/// RESULTS_ prefix the others carry.
/// </summary>
public sealed class ResultParamKeys {

    public const string PARAM_SECURITY_ERRORS = "RESULTS_SECURITY_ERROR";
    public const string PARAM_EFFICIENCY_ERRORS = "RESULTS_EFFICIENCY_ERROR";
    public const string PARAM_STATISTICS = "RESULTS_STATISTICS";
    public const string PARAM_OBJECTIVES= "OBJECTIVES";
    public const string PARAM_TM_VARIABLES = "TM_VARIABLES";
}
