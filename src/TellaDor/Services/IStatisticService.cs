/*
 * Statistics scene service returning exercise results, static info for a header, and a results
 * parameter object.
 */
using TellaDor.Configuration;

namespace TellaDor.Services
{
    public interface IStatisticService : ISceneService
    {
        ExerciseResults GetStatistics();
        Statist GetStaticInfo(string header);
        ResultsParam GetResultsOfStatistics();
    }
}
