/// <summary>
/// Script de pruebas.
/// </summary>
public class NameTemplates
{
    #region Public fields

    /// <summary>
    /// These are composite-format strings for string.Format: {0} and {1} take the caller's values,
    /// so ItemName with "Car" and 3 yields "Car_3".
    /// </summary>
    public static string ItemName = "{0}_{1}";

	/// <summary>
	/// Takes two values, so with 2 and 5 it yields "Position_2_5".
	/// </summary>
	public static string PositionName = "Position_{0}_{1}";
    public static string RouteName = "Route_{0}";
    public static string ActiveItemName = "ActiveItem_{0}";

    public static string NeighbourName = "Neighbour_{0}";
    public static string MiddlePointName = "MiddlePoint_{0}_{1}";

    /// <summary>
    /// Tag strings only match when the same tags exist in the Unity project's tag list.
    /// </summary>
    public static string NeighbourTag = "Neighbour";
    public static string RouteTag = "Route";

    public static string TrafficPointTag = "TrafficPoint";
    public static string TriggerTag = "Trigger";

    public static string AssetTag = "Asset";

    public static string RespawnTriggerTag = "RespawnTrigger";

    public static string SpawnPointTag = "SpawnPoint";
    public static string EditorAssetTag = "P_TM_Editor_Asset";


    /// <summary>
    /// Layer names are looked up by string, so each one has to match a layer defined in the project
    /// exactly.
    /// </summary>
    public static string TrafficDrawerLayer = "Water";
    public static string BuildingsHighLayer = "G_BuildingHigh";
    public static string BuildingsSmallLayer = "G_BuildingSmall";
    public static string VegetationLayer = "G_Vegetation";


    /// <summary>
    /// Matches the underscore that joins the parts in the name templates above, so built names can
    /// be split back into their parts on this character.
    /// </summary>
    public static char Delimiter = '_';


    /// <summary>
    /// Keys passed to the localization lookup rather than display text; the key text is meaningless
    /// to users.
    /// </summary>
    public static string tm_string_exit = "locution_1123";
    public static string tm_string_deleteroute = "locution_1124";
    public static string tm_string_endroute = "locution_1125";
    public static string tm_string_exitwithoutfinishroute = "locution_1126";
    public static string tm_string_trigger = "locution_1127";

    public static string tm_string_radial = "locution_1128";
    public static string tm_string_touch = "locution_1129";
    public static string tm_string_timer = "locution_1130";
    public static string tm_string_conditionvalue = "locution_1131";

    public static string tm_string_selectmedia = "locution_1132";
    public static string tm_string_selectrespawn = "locution_1133";

    public static string tm_string_startpointduplicated = "locution_1134";

    public static string tm_string_existsroute = "locution_1135";
    public static string tm_string_yes = "locution_1136";
    public static string tm_string_no = "locution_1137";
    public static string tm_string_ok = "locution_1138";

    /// <summary>
    /// Unlike the keys above, these are Spanish display strings used as they are.
    /// </summary>
    public static string tm_string_save = "Guardar";
    public static string tm_string_cancel = "Cancelar";

    public static string tm_string_halo = "Halo";

    /// <summary>
    /// Used as storage keys for the last folder picked in each file browser. All fields here are
    /// static but not readonly, so any code can reassign them at runtime.
    /// </summary>
    public static string tm_last_images_folder = "lastimagesfolder";

    public static string tm_last_videos_folder = "lastvideosfolder";

    public static string tm_last_exercises_folder = "lastexercisesfolder";


    #endregion

    #region Public methods

    #endregion
}
