/*
 * Lets scripts change weather, time of day, road surface, fog and wind through the injected
 * environment service. Every method follows the same steps: pop one string, upper-case it, parse
 * it with EnumUtils into an EnvironmentParams enum on the script thread, and pass the result to
 * the service on MainThread. Weather, day time and surface or ambient modifiers all go to
 * SetModifier, with only the enum type of the parsed value differing, while weather intensity,
 * wind direction and wind intensity have their own setters.
 */
using System;
using System.Collections.Generic;
using MojoSharp.Context;
using MojoSharp.Machine;
using TellaDor.Services;
using TellaDor.Services.EnvironmentService;
using UnityEngine;
using Zenject;

namespace MojoSharp.Machine
{
    public class Environment : Class
    {
        [Inject] private IEnvironmentService environment;

        public Environment(VirtualMachine vm, Stack stack, Context.Context context, MainThreadHelper mainThread) :
            base(vm, stack, context, mainThread)
        {
        }

        [ClassMethod("void", "string selectedWeather",
            "Set the selected weather. Values: SUNNY - CLOUDY - RAINY - ICY - HAIL - SNOW")]
        public void ChangeWeather()
        {
            var value = EnumUtils.ParseValue<EnvironmentParams.TWeather>(Stack.PopString().ToUpperInvariant());
            // The call is the same as in ChangeDayTime and ModifyAsphalt; only the enum type of
            // the argument differs, TWeather here.
            MainThread.Execute(() => environment.SetModifier(value));
        }

        [ClassMethod("void", "string selectedDayTime",
            "Set the selected day time. Values: DAY - DUSK - NIGHT - DAWN .")]
        public void ChangeDayTime()
        {
            var value = EnumUtils.ParseValue<EnvironmentParams.TDaytime>(Stack.PopString().ToUpperInvariant());
            MainThread.Execute(() => environment.SetModifier(value));
        }

        [ClassMethod("void", "string selectedIntensity",
            "Set the selected weather intensity. Values: NONE - LOW - MODERATE - HIGH")]
        public void SetIntensity()
        {
            var value = EnumUtils.ParseValue<EnvironmentParams.TIntensity>(Stack.PopString().ToUpperInvariant());
            // SetIntensity sets the weather intensity, separate from ChangeWindIntensity, which
            // parses the same TIntensity enum but calls SetWindIntensity.
            MainThread.Execute(() => environment.SetIntensity(value));
        }

        [ClassMethod("void", "string modifier",
            "Set the selected asphalt modifier. Values: AQUAPLANING - OIL - DEGRADEDASPHALT - ICYADHERENCE")]
        public void ModifyAsphalt()
        {
            var value = EnumUtils.ParseValue<EnvironmentParams.TModifier>(Stack.PopString().ToUpperInvariant());
            MainThread.Execute(() => environment.SetModifier(value));
        }

        [ClassMethod("void", "string modifier",
            "Set the selected asphalt modifier. Values: FOG")]
        public void ModifyAmbient()
        {
            // ModifyAmbient parses into the same TModifier enum and makes the same call as
            // ModifyAsphalt; the two differ only in the value names their descriptions list.
            var value = EnumUtils.ParseValue<EnvironmentParams.TModifier>(Stack.PopString().ToUpperInvariant());
            MainThread.Execute(() => environment.SetModifier(value));
        }

        [ClassMethod("void", "string direction",
            "Set the selected wind direction. Values: NORTH, SOUTH, EAST, WEST")]
        public void ChangeWindDirection()
        {
            var value = EnumUtils.ParseValue<EnvironmentParams.TDirection>(Stack.PopString().ToUpperInvariant());
            MainThread.Execute(() => environment.SetWindDirection(value));
        }

        [ClassMethod("void", "string intensity",
            "Set the selected wind intensity. Values:  NONE - LOW - MODERATE - HIGH")]
        public void ChangeWindIntensity()
        {
            var value = EnumUtils.ParseValue<EnvironmentParams.TIntensity>(Stack.PopString().ToUpperInvariant());
            MainThread.Execute(() => environment.SetWindIntensity(value));
        }
    }
}
