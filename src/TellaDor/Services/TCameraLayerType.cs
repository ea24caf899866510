/*
 * Layer kinds from NONE (0) to END (12), so END equals the number of members before it.
 */
namespace TellaDor.Services
{
    public enum TCameraLayerType
    {
        NONE,
        DRIVING_SEAT,
        INTERIOR,
        REARVIEW_SIDES,
        REARVIEW_CENTER,
        EXTERNAL,
        TRAFFIC,
        SCENE,
        HUD,
        PANEL,
        PI,
        PO,
        END
    }

}
