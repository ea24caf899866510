/*
 * The exercise model that XmlSerializer reads from and writes to the template: scalar settings are
 * attributes, and options, routes and every collection are child elements. Each collection and
 * nested object is created by its initializer, so an element missing from the XML leaves an empty
 * list or a default object, not null. The editing helpers match goals by alias and infractions or
 * placed items by id; each Get returns the first match or null, each Remove drops every match, and
 * each Modify swaps an item in place or appends it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using RouteCreator;
using TellaDor.Services.TrainingManager;

namespace TrainingManager
{
    /// <summary>
    /// The exercise built in the training manager editor, stored inside its template: version
    /// and origin, evaluation modes, display options, goals, infractions, resources, the placed
    /// items with their scripts, and the routes. Every list starts empty, never null.
    /// </summary>
    [Serializable]
    public class TmExercise
    {
        [XmlAttribute("version")]
        public string Version { get; set; }

        [XmlAttribute("product")]
        public string Product { get; set; }

        [XmlAttribute("country")]
        public string Country { get; set; }

        [XmlAttribute("language")]
        public string Language { get; set; }

        /// <summary>
        /// Evaluation by goals reached, by license points lost to infractions, and the overall
        /// evaluation.
        /// </summary>
        [XmlAttribute("evaluationModeObjectives")]
        public bool EvaluationModeObjetives { get; set; }

        [XmlAttribute("evaluationModePoints")]
        public bool EvaluationModePoints { get; set; }

        [XmlAttribute("evaluationModeEvaluation")]
        public bool EvaluationModeEvaluation { get; set; }

        [XmlAttribute("totalLicensePoints")]
        public int TotalLicensePoints { get; set; }

        /// <summary>
        /// An exercise read without an options element keeps this instance, so goals, the
        /// infraction counter and popups are all shown because the Options properties default to
        /// true.
        /// </summary>
        [XmlElement("options")]
        public Options Options { get; set; } = new Options();

        /// <summary>
        /// Written as a goals element with one goal child per entry; the same wrapper-and-item
        /// layout holds for the other XmlArray lists below.
        /// </summary>
        [XmlArray("goals"), XmlArrayItem("goal", typeof(TMGoal))]
        public List<TMGoal> Goals { get; set; } = new List<TMGoal>();

        [XmlArray("infractions"), XmlArrayItem("infraction", typeof(TMInfraction))]
        public List<TMInfraction> Infractions { get; set; } = new List<TMInfraction>();

        [XmlArray("resources"), XmlArrayItem("resource", typeof(TMResource))]
        public List<TMResource> Resources { get; set; } = new List<TMResource>();

        [XmlArray("spawnpoints"), XmlArrayItem("spawnpoint", typeof(TMSpawnPoint))]
        public List<TMSpawnPoint> SpawnPoints { get; set; } = new List<TMSpawnPoint>();

        [XmlArray("triggers"), XmlArrayItem("trigger", typeof(TMTrigger))]
        public List<TMTrigger> Triggers { get; set; } = new List<TMTrigger>();

        [XmlArray("assets"), XmlArrayItem("asset", typeof(TMAsset))]
        public List<TMAsset> Assets { get; set; } = new List<TMAsset>();

        [XmlArray("logsimassets"), XmlArrayItem("logsimasset", typeof(TMLogSimAsset))]
        public List<TMLogSimAsset> LogSimAssets { get; set; } = new List<TMLogSimAsset>();

        [XmlArray("pallets"), XmlArrayItem("pallet", typeof(TMPallet))]
        public List<TMPallet> Pallets { get; set; } = new List<TMPallet>();

        /// <summary>
        /// Scripts run on the user vehicle and on the exercise itself.
        /// </summary>
        [XmlArray("uservehiclescripts"), XmlArrayItem("script", typeof(TMScript))]
        public List<TMScript> UserVehicleScripts { get; set; } = new List<TMScript>();

        [XmlArray("runtimescripts"), XmlArrayItem("script", typeof(TMScript))]
        public List<TMScript> RuntimeScripts { get; set; } = new List<TMScript>();

        /// <summary>
        /// Routes is one element, not a wrapped list, and defaults to an empty instance so route
        /// code can read it straight away.
        /// </summary>
        [XmlElement("routes")]
        public Routes Routes { get; set; } = new Routes();

        [XmlArray("freeroutes"), XmlArrayItem("freeroute", typeof(FreeRouteController))]
        public List<FreeRouteController> FreeRoutes { get; set; } = new List<FreeRouteController>();

        [XmlArray("circuitlines"), XmlArrayItem("circuitline", typeof(CircuitLineController))]
        public List<CircuitLineController> CircuitLines { get; set; } = new List<CircuitLineController>();

        #region Goals

        public void AddGoal(TMGoal goal)
        {
            // Duplicate aliases are not checked: after adding two goals with alias "a",
            // GetGoal("a") returns the first and RemoveGoal("a") removes both.
            Goals.Add(goal);
        }

        public void AddGoals(List<TMGoal> goals)
        {
            // Appends in the given order; List.AddRange throws ArgumentNullException on a null
            // list.
            Goals.AddRange(goals);
        }

        /// <summary>
        /// The first goal with the alias, or null.
        /// </summary>
        public TMGoal GetGoal(string alias)
        {
            // String == compares ordinally and case-sensitively, so "Stop" does not find a goal
            // stored as "stop".
            return Goals.FirstOrDefault(goal => goal.Alias == alias);
        }

        /// <summary>
        /// Removes every goal with the alias.
        /// </summary>
        public void RemoveGoal(string alias)
        {
            Goals.RemoveAll(goal => goal.Alias == alias);
        }

        #endregion

        #region Infractions

        public void AddInfraction(TMInfraction infraction)
        {
            Infractions.Add(infraction);
        }

        public TMInfraction GetInfraction(string id)
        {
            // Ids are compared like goal aliases: exact, case-sensitive, first match or null.
            return Infractions.FirstOrDefault(infraction => infraction.Id == id);
        }

        public void RemoveInfraction(string id)
        {
            Infractions.RemoveAll(infraction => infraction.Id == id);
        }

        #endregion

        #region Resources

        public void AddResource(TMResource resource)
        {
            // The type is not checked here; to keep one resource per type, call
            // RemoveUniqueResource with that type first.
            Resources.Add(resource);
        }

        /// <summary>
        /// Drops every resource of the type, so a type holds at most one resource after adding.
        /// </summary>
        public void RemoveUniqueResource(int type)
        {
            Resources.RemoveAll(resource => resource.Type == type);
        }

        #endregion

        #region Placed items

        /// <summary>
        /// The spawn point the vehicle starts on, or null when none is marked initial.
        /// </summary>
        public TMSpawnPoint GetInitialSpawnPoint()
        {
            // When several spawn points are marked initial, the earliest in list order wins.
            return SpawnPoints.FirstOrDefault(spawnPoint => spawnPoint.InitialSpawnPoint);
        }

        /// <summary>
        /// Add does not check ids, so a repeated id hides the later items from Get, while Remove
        /// deletes all of them.
        /// </summary>
        public TMSpawnPoint GetSpawnPoint(int id) => SpawnPoints.FirstOrDefault(item => item.Id == id);
        public void AddSpawnPoint(TMSpawnPoint item) => SpawnPoints.Add(item);
        /// <summary>
        /// The old item is found with IndexOf, which compares with Equals, so pass an object that
        /// is equal to the entry in the list.
        /// </summary>
        public void ModifySpawnPoint(TMSpawnPoint item, TMSpawnPoint old) => Replace(SpawnPoints, item, old);
        public void RemoveSpawnPoint(int id) => SpawnPoints.RemoveAll(item => item.Id == id);

        public TMTrigger GetTrigger(int id) => Triggers.FirstOrDefault(item => item.Id == id);
        public void AddTrigger(TMTrigger item) => Triggers.Add(item);
        public void ModifyTrigger(TMTrigger item, TMTrigger old) => Replace(Triggers, item, old);
        public void RemoveTrigger(int id) => Triggers.RemoveAll(item => item.Id == id);

        public TMAsset GetAsset(int id) => Assets.FirstOrDefault(item => item.Id == id);
        public void AddAsset(TMAsset item) => Assets.Add(item);
        public void ModifyAsset(TMAsset item, TMAsset old) => Replace(Assets, item, old);
        public void RemoveAsset(int id) => Assets.RemoveAll(item => item.Id == id);

        public TMLogSimAsset GetLogSimAsset(int id) => LogSimAssets.FirstOrDefault(item => item.Id == id);
        public void AddLogSimAsset(TMLogSimAsset item) => LogSimAssets.Add(item);
        public void ModifyLogSimAsset(TMLogSimAsset item, TMLogSimAsset old) => Replace(LogSimAssets, item, old);
        public void RemoveLogSimAsset(int id) => LogSimAssets.RemoveAll(item => item.Id == id);

        public TMPallet GetPallet(int id) => Pallets.FirstOrDefault(item => item.Id == id);
        public void AddPallet(TMPallet item) => Pallets.Add(item);
        public void ModifyPallet(TMPallet item, TMPallet old) => Replace(Pallets, item, old);
        public void RemovePallet(int id) => Pallets.RemoveAll(item => item.Id == id);

        /// <summary>
        /// Puts the new item where the old one was; when the old one is gone, the new one is added.
        /// </summary>
        private static void Replace<T>(List<T> list, T item, T old) where T : class
        {
            // Only the first equal entry is replaced, for example [a, b, c] with old b and item x
            // becomes [a, x, c].
            int index = list.IndexOf(old);
            if (index >= 0)
            {
                list[index] = item;
            }
            else
            {
                // When old is not in the list, for example [a, b, c] with old d, the result is [a,
                // b, c, x], so the edited item is kept rather than lost.
                list.Add(item);
            }
        }

        #endregion
    }
}
