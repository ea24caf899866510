/*
 * Shared base for training-manager steps: it gives access to the injected scene service, an order
 * of 0 and unconditional inclusion of the step. It also has helpers that compile exercise scripts
 * and attach them to smart objects. Subclasses implement the three scene lifecycle methods.
 */
using System.Collections.Generic;
using MojoSharp.Compilator;
using MojoSharp.IO;
using MojoSharp.SmartObjects;
using UnityEngine;
using TrainingManager;
using TellaDor;
using TellaDor.Services;
using Zenject;

public abstract class BaseTrainingManagerStep : TellaDor.Services.TrainingManager.BaseTrainingManagerStep
{
    [Inject]
    protected ITrainingManagerSceneService TmService;

    public abstract override void InitializeInScene(IExerciseConfiguration exerciseConfiguration);

    public abstract override void Update();

    public abstract override void FinalizeInScene();

    public override int GetOrder()
    {
        return 0;
    }

    public override bool ShouldAddStep(IExerciseConfiguration exerciseConfiguration)
    {
        return true;
    }

    protected ByteCode GetCompiledCode(TMScript script)
    {
        // Reads the script file from the current exercise folder and compiles it anew on every
        // call; nothing is cached.
        return new Compiler().Compile(FileIO.ReadScript(TmService.GetExerciseFolder(), script.FileName));
    }

    protected virtual void LoadScripts(SmartObject smartGo, List<TMScript> scripts, object optionalArgInOverride = null)
    {
        foreach (TMScript script in scripts)
        {
            try
            {
                smartGo.AddMethod(script.MethodName, GetCompiledCode(script));
            }
            catch (Sprache.ParseException)
            {
                string message = "TM exercise parsing error in script ";
                // Only Sprache parse failures are caught here. The message names the method and
                // parent object when the smart object has one, and otherwise just the file name.
                string specifics = smartGo.ParentObject == null ? script.FileName : script.MethodName + " of " + smartGo.ParentObject.name + ".\nScript file name: " + script.FileName;
                Debug.LogError(message + specifics);
                TmService.ParsingErrors += message + specifics + "\n\n";
            }
        }
    }
}
