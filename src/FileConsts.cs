/*
 * Holds file base names and extensions for layout, quality-settings, LOD-group and input-record
 * files.
 */
using UnityEngine;

public class FileConsts : MonoBehaviour {
    public const string LayoutFileName = @"PQPerformanceLayout";
    public const string LayoutExtension = @"pdlt";

    public const string QualitySettingsExtension = @"pdqs";

    public const string LODGroupExtension = @"pdlg";

    public const string InputFileName = @"InputRecord";
    public const string InputExtension = @"pdir";
}
