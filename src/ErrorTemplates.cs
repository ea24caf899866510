/// <summary>
/// Maps numeric error ids to message strings. Each enum starts at an explicit value, so its members
/// continue the id range of the enum before it. GetErrorMessage switches on those ids and returns
/// either a localization key or literal English text, and any id without a case falls to the
/// default and yields an empty string.
/// </summary>
public class ErrorTemplates 
{
    /// <summary>
    /// ExerciseValidated takes the default value 0.
    /// </summary>
    public enum CorrectValues
    {
        ExerciseValidated,
        NumCorrectValues
    }
    public enum HeaderErrors
    {
        Id = 1,
        Title,
        Description,
        NumHeaderErrors
    }
    public enum EvaluationErrors
    {
        NoPoints = 4,
        NumEvaluationErrors
    }
    public enum RuntimeErrors
    {
        /// <summary>
        /// Values run consecutively from 5, so DuplicatedSpawnPoint is 8 and
        /// DuplicatedTrafficRoutes is 15.
        /// </summary>
        MultipleInitialSpawnPoints = 5,
        NoSpawnPoint,
        NoInitialSpawnPoint,
        DuplicatedSpawnPoint,
        DuplicatedTrigger,
        DuplicatedAssets,
        DuplicatedGoals,
        DuplicatedInfractions,
        DuplicatedEntities,
        DuplicatedFreeRoutes,
        DuplicatedTrafficRoutes,
        NumRuntimeErrors
    }
    public enum ScriptErrors
    {
        ScriptError = 16,
        Runtime,
        UserVehicle,
        SpawnPoints,
        Triggers,
        Assets,
        LogSimAssets,
        FreeRoutes,
        NumScriptErrors
    }

    /// <summary>
    /// Callers pass the int value of an enum member; for example 7 matches NoInitialSpawnPoint and
    /// returns its locution key, while 0 falls to the default and returns an empty string.
    /// </summary>
    public static string GetErrorMessage(int errorId)
    {
        switch (errorId)
        {
            case (int)HeaderErrors.Id: return "locution_1314";
            case (int)HeaderErrors.Title: return "locution_1315";
            case (int)HeaderErrors.Description: return "locution_1316";

            case (int)EvaluationErrors.NoPoints: return "locution_1318";

            case (int)RuntimeErrors.MultipleInitialSpawnPoints: return "locution_1319";
            case (int)RuntimeErrors.NoInitialSpawnPoint: return "locution_1321";
            case (int)RuntimeErrors.NoSpawnPoint: return "locution_1320";
            case (int)RuntimeErrors.DuplicatedSpawnPoint: return "Duplicated SpawnPoints";
            case (int)RuntimeErrors.DuplicatedTrigger: return "Duplicated Triggers";
            case (int)RuntimeErrors.DuplicatedAssets: return "Duplicated Assets";
            case (int)RuntimeErrors.DuplicatedFreeRoutes: return "Duplicated FreeRoutes";
            case (int)RuntimeErrors.DuplicatedTrafficRoutes: return "Duplicated TrafficRoutes";
            case (int)RuntimeErrors.DuplicatedGoals: return "Duplicated Goals";
            case (int)RuntimeErrors.DuplicatedEntities: return "Duplicated Entitites";

            case (int)ScriptErrors.ScriptError: return "Errors found in scripts";
            case (int)ScriptErrors.Runtime: return "Errors found in Runtime scripts";
            case (int)ScriptErrors.UserVehicle: return "Errors found in User Vehicle scripts";
            // SpawnPoints, Triggers, Assets and FreeRoutes all return the same heading text, so
            // callers cannot tell them apart by the string alone.
            case (int)ScriptErrors.SpawnPoints: return "Errors found in the following item's scripts:";
            case (int)ScriptErrors.Triggers: return "Errors found in the following item's scripts:";
            case (int)ScriptErrors.Assets: return "Errors found in the following item's scripts:";
            case (int)ScriptErrors.FreeRoutes: return "Errors found in the following item's scripts:";
            default:
                return "";

        }
    }

}
