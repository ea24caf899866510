/*
 * Holds the per-run script state: a variable set, an objective set, a played-locution set, and a
 * map from scene object names to SmartObject instances. Init builds all four stores, so members
 * that read them need Init called first. Init also calls Destroy first, so calling it again
 * discards the old state instead of merging with it. Scene objects are stored under their parent
 * GameObject's name with RemoveCloneSufix applied, and GetSmartObject looks them up by that same
 * name.
 */
using System.Collections.Generic;
using AwesomeTechnologies.VegetationSystem;
using MojoSharp.Machine;
using MojoSharp.SmartObjects;
using MojoSharp.Utils;
using UnityEngine;
using Zenject;

namespace MojoSharp.Context
{
    public class Context
    {
        public VariableSet Variables { get; private set; }
        public ObjectiveSet Objectives { get; private set; }
        public PlayedLocutionSet Locutions { get; private set; }

        private Dictionary<string, SmartObject> sceneObjects;

        public Dictionary<string, SmartObject> getSceneObjects
        { get { return sceneObjects; } }

        public int ObjectCount { get { return sceneObjects.Count; } }

        public void Init()
        {
            Destroy();

            Variables = new VariableSet();
            Variables.Init();
            Objectives = new ObjectiveSet();
            Objectives.Init();
            Locutions = new PlayedLocutionSet();
            Locutions.Init();

            sceneObjects = new Dictionary<string, SmartObject>();
        }

        public void AddSmartObject(SmartObject obj)
        {
            if(obj.ParentObject != null)
            {
                // Objects without a parent are skipped. A second object whose stripped parent name
                // matches an earlier one replaces it.
                sceneObjects[obj.ParentObject.name.RemoveCloneSufix()] = obj;
            }
        }

        public SmartObject GetSmartObject(string name)
        {
            if(sceneObjects.ContainsKey(name))
            {
                return sceneObjects[name];
            }
            // An unknown name is logged as an error and returns null, so callers must check the
            // result.
            Debug.LogError($"TM script error: trying to access non-existent item '{name}'.");
            return null;
        }

        public void Log(out List<string> sceneObjectsLog, out List<string> variablesLog, out List<string> objectivesLog)
        {
            sceneObjectsLog = SceneObjectsLog();
            variablesLog = Variables.Log();
            objectivesLog = Objectives.Log();
        }

        private List<string> SceneObjectsLog()
        {
            List<string> log = new List<string>();

            log.Add(sceneObjects.Count.ToString());
            foreach(string s in sceneObjects.Keys)
            {
                log.Add($"{s}: {sceneObjects[s]}");
            }

            return log;
        }

        public void Destroy()
        {
            Variables?.Destroy();
            Objectives?.Destroy();
            Locutions?.Destroy();
            sceneObjects?.Clear();
            sceneObjects = null;
        }
    }
}
