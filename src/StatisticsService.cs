/*
 * Builds the exercise statistics, feeds them from the data bus and reports them at exercise end.
 * InitializeInScene must run first. It rejects a second instance, clears the RESULTS_STATISTICS
 * results parameter, and builds the statist map from the product filter and then the vehicle
 * filter. It then subscribes each statist to the bus and raises either OnServiceReady or
 * OnServiceFailed. OnExerciseEndInScene closes each statist and writes headers, values and XML
 * into the context. GetStatistics and GetStaticInfo read the map on demand. FinalizeInScene
 * disables the statists, and OnDestroy drops the map.
 */
using UnityEngine;
using TellaDor;
using System;
using System.Collections.Generic;
using Zenject;
using TellaDor.Services;
using System.Globalization;
using TellaDor.Services.Infraction;
using VehicleDynamics;
using TellaDor.Configuration;
using TellaDor.Services.Statistics;

public class StatisticsService : MonoService, IStatisticService
{
    [Inject]
    private IDataBusService busService;

    [Inject]
    private IContextService context;

    [Inject]
    private IInfractionService infractionService;

    [Inject]
    private IConfiguration configuration;

    [Inject]
    private IVehicleService vehicleService;

    private readonly string logTag = "StatisticsService";
    /// <summary>
    /// Statists keyed by StatisticId.Id. The map is null until InitializeInScene runs and becomes
    /// null again after OnDestroy.
    /// </summary>
    Dictionary<int, Statist> statists;
    private ResultsParam resultsOfStatistics;

    public override event ServiceReady OnServiceReady;

    public override event ServiceInitializationFailed OnServiceFailed;

    public void InitializeInScene(IExerciseConfiguration exerciseConfiguration)
    {
        // A second instance reports MultipleInclusionServiceError and returns before touching any
        // state, so it never becomes ready.
        if (CheckInstance())
        {
            if (OnServiceFailed != null)
            {
                OnServiceFailed(this, ServiceError.MultipleInclusionServiceError, 1, string.Format("Service {0} has been instanced twice", ServiceName));
            }
            return;
        }
        // The results database must hold a parameter with key RESULTS_STATISTICS. Its old values
        // are cleared here, and the statists marked for the results screen re-add theirs while the
        // map is built.
        resultsOfStatistics =
            configuration.ResultsParametersDB.Parameters.Find(x => x.key.Equals("RESULTS_STATISTICS")); 
        resultsOfStatistics.ClearValues();
        statists = new Dictionary<int, Statist>();
        // Product statistics go in first. The vehicle filter then adds only ids not yet present,
        // so when both filters share an Id the product entry is kept.
        AddStatisticsByProduct();
        AddStatisticsByVehicle();
       
        bool error = false;
        // Only the bus subscription is guarded. A failure here reports DataBusError and leaves
        // IsServiceReady false.
        try
        {
            SubscribeBus();
        }
        catch (Exception e)
        {
            Debug.LogError(e.ToString());
            if (ObjectUtil.IsNotNull(OnServiceFailed))
            {
                OnServiceFailed(this, ServiceError.DataBusError, 1, e.Message);
            }
            error = true;
        }

        if (!error)
        {
            // The flag is set before the event is raised, so listeners already see the service as
            // ready.
            IsServiceReady = true;
            if (ObjectUtil.IsNotNull(OnServiceReady))
            {
                OnServiceReady(this);
            }
        }
    }

    public void FinalizeInScene()
    {
        if (ObjectUtil.IsNull(statists))
        {
            return;
        }
        // Calls OnDisable on each statist; the map itself is kept until OnDestroy.
        foreach (var statisticsKvp in statists)
        {
            statisticsKvp.Value.OnDisable();
        }
    }

    void OnDestroy()
    {
        if (ObjectUtil.IsNotNull(statists))
        {
            statists.Clear();
            statists = null;
        }
    }

    public void OnExerciseEndInScene()
    {
        Debug.Log(logTag + " OnExerciseEndInScene: Starts");
        // Without a context nothing is collected, but the service is still marked not ready below.
        if (ObjectUtil.IsNotNull(context))
        {
            string xmlStatistics = string.Empty;
            foreach (var statisticsKvp in statists)
            {
                // Each statist is closed with OnFinalValue before its response and XML node are
                // read. The invariant culture keeps a value such as 12.5 with its dot under any
                // system culture.
                statisticsKvp.Value.OnFinalValue();
                context.CurrentExerciseStatistics.Add(statisticsKvp.Value.Header,
                    Convert.ToString(statisticsKvp.Value.GetResponse(), CultureInfo.InvariantCulture));
                // The XML nodes are joined into one string in dictionary enumeration order.
                xmlStatistics += statisticsKvp.Value.BuildXmlNode();
            }
            context.XmlStatistics = xmlStatistics;
            Debug.Log(logTag + " OnExerciseEndInScene: Exercise Statistics obtained: \n" + xmlStatistics);
        }
        IsServiceReady = false;
    }

    public Statist GetStaticInfo(string header)
    {
        Statist ret = null;
        foreach (var statistsKvp in statists)
        {
            // Only EndExerciseStatist entries are matched, so a statist of another type with the
            // same header is passed over. The method returns null when nothing matches.
            if (statistsKvp.Value is EndExerciseStatist && ((EndExerciseStatist)statistsKvp.Value).Header.Equals(header))
            {
                ret = statistsKvp.Value;
                break;
            }
        }
        return ret;
    }

    private void SubscribeBus()
    {
        foreach (var statist in statists.Values)
        {
            statist.SubscribeBus(busService);
        }
    }

    private void AddStatisticsByProduct()
    {
        var productStatsFilter =
            Resources.Load<ScriptableObject>(configuration.GetValue("Product_Statistics_Filter")) as StatisticsFilter;
        if (!productStatsFilter)
        {
            Debug.Log(logTag + " Not found product statistics filter");
            return;
        }
        
        AddStatisticsByType(productStatsFilter.IdsToAdd);
    }

    private void AddStatisticsByType(List<StatisticId> statisticsToAdd)
    {
        foreach (var statisticsId in statisticsToAdd)
        {
            // Each StatisticsType picks a statist class and the fields it needs. A type with no
            // case adds no statist but can still get a results-screen entry below. Dictionary.Add
            // throws for an Id already in the map, for example one repeated within a single
            // filter.
            switch (statisticsId.StatistType)
            {
                case StatisticId.StatisticsType.Counter:
                    statists.Add(statisticsId.Id, new StatistCounter(statisticsId.Header, statisticsId.DataBusId));
                    break;
                case StatisticId.StatisticsType.ActiveCounter:
                    statists.Add(statisticsId.Id, new StatistActiveCounter(statisticsId.Header, statisticsId.DataBusId));
                    break;
                case StatisticId.StatisticsType.InfractionCounter:
                    statists.Add(statisticsId.Id, new StatistInfractionCounter(statisticsId.Header, statisticsId.InfractionId, infractionService));
                    break;
                case StatisticId.StatisticsType.EndExercise:
                    statists.Add(statisticsId.Id, new EndExerciseStatist(statisticsId.Header, statisticsId.DataBusId, statisticsId.LocutionKey));
                    break;
                case StatisticId.StatisticsType.ActiveTimer:
                    statists.Add(statisticsId.Id, new StatistActiveTimer(statisticsId.Header, statisticsId.DataBusId));
                    break;
                case StatisticId.StatisticsType.ValueTimer:
                    statists.Add(statisticsId.Id, new StatistValueTimer(statisticsId.Header, statisticsId.DataBusId, 
                        statisticsId.GearId));
                    break;
            }
            AddStatisticsAsResultsParamValue(statisticsId);
        }
    }

    private void AddStatisticsByVehicle()
    {
        var vehicleStatsFilter = vehicleService.StaticInfo.StatisticsFilter;
        if (!vehicleStatsFilter)
        {
            Debug.Log(logTag + " Not found vehicle statistics filter");
            return;
        }

        // The vehicle ids are checked against the map as it stands before any of them are added.
        AddStatisticsByType(vehicleStatsFilter.IdsToAdd.FindAll(id => !statists.ContainsKey(id.Id)));
    }

    /// <summary>
    /// The exercise results as far as the statistics give them: each text field whose XML name
    /// is the header of a statist (FUEL_CONSUMPTION, SPEED, ...) gets that statist's current
    /// response, written with the invariant culture. The other fields stay null.
    /// </summary>
    public ExerciseResults GetStatistics()
    {
        ExerciseResults results = new ExerciseResults();
        if (statists == null)
            return results;
        foreach (var property in typeof(ExerciseResults).GetProperties())
        {
            var element = (System.Xml.Serialization.XmlElementAttribute)Attribute.GetCustomAttribute(property, typeof(System.Xml.Serialization.XmlElementAttribute));
            if (element == null || property.PropertyType != typeof(string))
                continue;
            foreach (var statist in statists.Values)
            {
                // When two statists share a header, the first one met in dictionary order supplies
                // the value.
                if (statist.Header == element.ElementName)
                {
                    property.SetValue(results, Convert.ToString(statist.GetResponse(), CultureInfo.InvariantCulture));
                    break;
                }
            }
        }
        return results;
    }

    public ResultsParam GetResultsOfStatistics()
    {
        return resultsOfStatistics;
    }

    private void AddStatisticsAsResultsParamValue(StatisticId statisticsId)
    {
        // Only ids marked InResultsScreen get an entry. It holds the header and locution key,
        // leaves the other fields empty, and goes under the RESULTS_STATISTICS group.
        if (statisticsId.InResultsScreen)
        {
            resultsOfStatistics.AddValue(statisticsId.Header, statisticsId.LocutionKey,
                string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, "RESULTS_STATISTICS");
        }
    }
}
