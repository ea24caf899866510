/*
 * Builds the editor's infraction list from the security and efficiency error parameters of a
 * results database, making a localized copy of each value and sorting the list by numeric ID.
 * Initialize does this at once if the localization service is ready, or otherwise waits for the
 * service's ready event. A debug path reads the database straight from an XML file under the data
 * path and does not localize. The class also holds the goal lists and lists exercise media files
 * found under StreamingAssets.
 */
using TellaDor;
using TellaDor.Configuration;
using TellaDor.Services;
using System;
using System.Collections.Generic;
using System.IO;
using UIWidgets;
using UnityEngine;

namespace TrainingManager
{
public class DataSources
{
    public ObservableList<ResultsParamValue> Infractions;
    public ObservableList<TMGoal> Goals;
    public ObservableList<TMGoal> SelectedGoals;

    public void InitializeDebug()
    {
        // Reads the parameters file from Application.dataPath instead of the configuration
        // service, and its values are added as they are, without localized clones.
        ResultDB db = ResultDB.LoadConfigFile(Application.dataPath + "/configuration/data/ResultsParameters.xml");
        ResultsParam resultParamSec = db.GetParamByID("RESULTS_SECURITY_ERROR");
        ResultsParam resultParamEff = db.GetParamByID("RESULTS_EFFICIENCY_ERROR");

        Infractions = new ObservableList<ResultsParamValue>(true);
        Infractions.AddRange(resultParamSec.Values);
        Infractions.AddRange(resultParamEff.Values);
        Infractions.Sort(_funcResultParamValueComparer);
    }

    /// <summary>
    /// Both initialization paths use this comparer, so the infractions are sorted by numeric ID
    /// rather than by string.
    /// </summary>
    private readonly Comparison<ResultsParamValue> _funcResultParamValueComparer = ResultParamValueFuncComparer;

    public void Initialize(IConfiguration configuration, ILocalizationService localization)
    {
        if (localization.IsServiceReady)
        {
            InitInfractions(configuration, localization);
            InitGoals(localization);
        }
        else
        {
            // Deferred path: both lists are built when the service raises its ready event, and
            // until then Infractions and Goals stay unassigned.
            localization.OnServiceReady +=
                (service) =>
                {
                    InitInfractions(configuration, localization);
                    InitGoals(localization);
                };
        }
    }

    private void InitInfractions(IConfiguration configuration, ILocalizationService localization)
    {
        ResultDB db = configuration.ResultsParametersDB;
        ResultsParam resultParamSec = db.GetParamByID("RESULTS_SECURITY_ERROR");
        ResultsParam resultParamEff = db.GetParamByID("RESULTS_EFFICIENCY_ERROR");

        Infractions = new ObservableList<ResultsParamValue>(true);
        // Each call returns a new array holding one localized clone per value of the parameter, in
        // the parameter's order.
        Infractions.AddRange(LocalizeValues(Infractions, resultParamSec, localization));
        Infractions.AddRange(LocalizeValues(Infractions, resultParamEff, localization));
        Infractions.Sort(_funcResultParamValueComparer);
    }

    private void InitGoals(ILocalizationService localization)
    {
        // Goals starts empty here; SelectedGoals is assigned by the goals component controller.
        Goals = new ObservableList<TMGoal>(false);
    }

    public ObservableList<string> GetVideosForExercise(string exerciseId)
    {
        return GetListFromPath(exerciseId, "videos", "*.ogv");
    }

    public ObservableList<string> GetImagesForExercise(string exerciseId)
    {
        return GetListFromPath(exerciseId, "images", "*.png");
    }

    private static ObservableList<string> GetListFromPath(string exerciseId, string searchInExerciseLocalFolder, string fileMask)
    {
        ObservableList<string> imagesInExerciseFolder;
        // For example, exercise "Ex1" and folder "videos" give
        // StreamingAssets/TrainingManager/Ex1/videos; a missing folder gives an empty list instead
        // of an exception.
        var mediaBasePath = string.Format("{0}/{1}/{2}/{3}", Application.streamingAssetsPath, "TrainingManager", exerciseId, searchInExerciseLocalFolder);
        if (Directory.Exists(mediaBasePath))
        {
            imagesInExerciseFolder = new ObservableList<string>(Directory.GetFiles(mediaBasePath, fileMask), true);
        }
        else
        {
            imagesInExerciseFolder = new ObservableList<string>();
        }

        return imagesInExerciseFolder;
    }

    private static ResultsParamValue[] LocalizeValues(ObservableList<ResultsParamValue> l, ResultsParam rp, ILocalizationService localization)
    {
        ResultsParamValue[] localizedValues = new ResultsParamValue[rp.Values.Length];
        for (int i = 0; i < rp.Values.Length; i++)
        {
            ResultsParamValue v = rp.Values[i];
            localizedValues[i] = v.CloneLocalized(localization);
        }
        return localizedValues;
    }

    private static int ResultParamValueFuncComparer(ResultsParamValue x, ResultsParamValue y)
    {
        // IDs must be integer strings, since Int32.Parse throws otherwise; comparing numbers puts
        // "9" before "10", which string ordering would reverse.
        int ix = Int32.Parse(x.ID);
        int iy = Int32.Parse(y.ID);
        int value;
        if (ix > iy)
        {
            value = 1;
        }
        else
        {
            if (ix < iy)
            {
                value = -1;
            }
            else
            {
                value = 0;
            }
        }
        return value;
    }

    private readonly Comparison<TMGoal> _funcGoalComparer = GoalFuncComparer;

    private static int GoalFuncComparer(TMGoal x, TMGoal y)
    {
        // Orders goals by alias with ordinal character comparison, ignoring case.
        return string.Compare(x.Alias, y.Alias, StringComparison.OrdinalIgnoreCase);
    }
}
}
