/*
 * NodeDefaultSettings holds the inspector defaults for a route node. RouteDefaultSettings holds
 * route-wide defaults and works out which asset type free-route entities use, based on the
 * configured product.
 */
using RouteCreator;
using TellaDor.Configuration;
using System;
using UnityEngine;
using Zenject;

[Serializable]
public class NodeDefaultSettings
{
    const string lightsTltip = "Vehicle lights enabled";
    const string backwardsTltip = "Vehicle orientation backwards";
    const string fvsTooltip = "If vehicle speed is forced, \r\n        the forced speed value rules over all \r\n        the speeds or accelerations set in the node paramenters";
    const string fsTltip = "Force speed value in km/h";
    const string maxSpeedTltip = "Max speed until the next node. \r\n        If an acceleration speed, \r\n        the max speed achived will be this one";
    const string accTltip = "Acceleration value in m/s2";
    const string brakeIntTltip = "Brake intensisty from 0 to 10. \r\n        0 = no brake, 10 = maximum brake intensity. \r\n        This will determine the brake distance";
    const string isPassTltip = "Passive nodes are only for route's trayectory.\r\n        This take the configuration of the previus node, so that the route settings \r\n        are not changed for the passive node";

    [Tooltip(lightsTltip)]
    public bool lights;
    [Tooltip(backwardsTltip)]
    public bool backwards;
    [Tooltip(fvsTooltip)]
    public bool forceVehicleSpeed;
    [Tooltip(fsTltip)]
    public float forcedSpeedinKmh;
    [Tooltip(maxSpeedTltip)]
    public float maxSpeedInKmh;
    [Tooltip(accTltip)]
    public float accelerationInms2;
    /// <summary>
    /// Range limits only the inspector slider. Code can still assign values outside 0 to 10.
    /// </summary>
    [Tooltip(brakeIntTltip)]
    [Range(0, 10)]
    public int brakeIntensity;
    [Tooltip(isPassTltip)]
    public bool isPasiveNode;
}

[Serializable]
public class RouteDefaultSettings
{
    /// <summary>
    /// Stays null until the container injects this object. The getter below dereferences it.
    /// </summary>
    [Inject] IConfiguration configuration;
    /// <summary>
    /// Rewritten on every read of FreeRouteEntityType.
    /// </summary>
    bool isTMLogSim;

    /// <summary>
    /// Each read loads the product model for the configured base product and country, then checks
    /// its root product type.
    /// </summary>
    [HideInInspector]
    public RouteCreator.AssetType FreeRouteEntityType
    {
        get
        {
            string TMBaseProductConfigValue;
            configuration.TryGetValue("Configuration_TMBaseProduct", out TMBaseProductConfigValue);

            string countryConfig;
            configuration.TryGetValue("Configuration_Country", out countryConfig);

            ProductModelFromFile productModelForConfiguration =
                    ProductModelFromFile.Load(TMBaseProductConfigValue, countryConfig);


            Param rootProductType;
            productModelForConfiguration.ProductConfigParameters.TryGetValue("Product_Root", out rootProductType);
            // The comparison ignores case, so "LogSim" selects logsimVehicle. A missing
            // Product_Root parameter yields vehicle.
            isTMLogSim = rootProductType != null && rootProductType.value.Equals("LOGSIM", StringComparison.InvariantCultureIgnoreCase);

            if (!isTMLogSim)
            {
                return AssetType.vehicle;
            }
            else
            {
                return AssetType.logsimVehicle;
            }
        }
    }

    const string baseNameTlTip = "Base name used for the default route name creation";
    const string initSpeedTltip = "Entity speed in the first node when the route starts";
    const string loopTltip = "Start the route once again when the route finishes";

    [Tooltip(baseNameTlTip)]
    public string baseName;
    [Tooltip(initSpeedTltip)]
    public float initialSpeedInKmh;
    [Tooltip(loopTltip)]
    public bool loop;

    
}
