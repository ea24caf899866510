/*
 * Fills the context service with placeholder simulator, student and instructor data for a test
 * station, then, if enabled, hands inspector-set exercise parameters to the context's
 * ValidateParameters. IContextService is resolved during install, so it must already be bound in
 * this container or a parent. The writes go through context.CurrentStudent and CurrentInstructor,
 * which must be non-null.
 */
using System.Collections.Generic;
using UnityEngine;
using Zenject;
using TellaDor;
using TellaDor.Services;

public class TestStartingConfigurationDecoratorInstaller : MonoInstaller
{
    private TellaDor.IExerciseConfiguration exerciseConf;
    [SerializeField] private bool _overrideParameters;
    [SerializeField] private List<TestExerciseConfigurationInstaller.KeyValue> _exerciseParameters;
    private IContextService context;

    public override void InstallBindings()
    {
        context = Container.Resolve<IContextService>();


        // A new SimulatorInfo replaces whatever the context held before the placeholder values are
        // written into it.
        context.CurrentSimulatorInfo = ScriptableObject.CreateInstance<SimulatorInfo>();
        context.CurrentSimulatorInfo.SerialNumber = "dev_test_station";
        context.CurrentSimulatorInfo.HWID = "DEVHWID0001";
        context.CurrentSimulatorInfo.IP = "192_168_1_119";

        context.CurrentStudent.ID = "CurrentStudent_ID";
        context.CurrentStudent.FingerprintBase64JPG = "CurrentStudent_FingerprintBase64JPG";
        context.CurrentStudent.FingerprintBase64WSQ = "CurrentStudent_FingerprintBase64WSQ";
        context.CurrentStudent.FingerprintTextFIR = "CurrentStudent_FingerprintTextFIR";

        context.CurrentInstructor.ID = "CurrentInstructor_ID";
        context.CurrentInstructor.FingerprintBase64JPG = "CurrentInstructor_FingerprintBase64JPG";
        context.CurrentInstructor.FingerprintBase64WSQ = "CurrentInstructor_FingerprintBase64WSQ";
        context.CurrentInstructor.FingerprintTextFIR = "CurrentInstructor_FingerprintTextFIR";

        OverrideExerciseParameters();
    }

    private void OverrideExerciseParameters()
    {
        if (!_overrideParameters)
        {
            return;
        }

        var dict = new Dictionary<string, string>();
        // Duplicate keys keep their first value; the dictionary reaches the context only when
        // overriding is on.
        foreach (var keyValue in _exerciseParameters)
        {
            if (!dict.ContainsKey(keyValue.key))
            {
                dict.Add(keyValue.key, keyValue.value);
            }
        }

        context.ValidateParameters(dict);
    }
}
