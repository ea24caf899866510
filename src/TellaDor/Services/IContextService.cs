/*
 * Declares the global, disposable store for the current exercise. It holds the current instructor
 * and student, the original and modified parameter dictionaries, statistics, infractions and
 * points, plus named variables that are read and written generically. Parameter validation is
 * split into a ValidateParameters call, a query and a completion event.
 */
using System.Collections.Generic;
using TellaDor.Services.Infraction;

namespace TellaDor.Services
{
	public interface IContextService : System.IDisposable, IGlobalService
	{
		IInstructor CurrentInstructor { get; }
		IStudent CurrentStudent { get; }

		bool ExerciseParametersAreValid();
		event System.Action OnExerciseParametersValidated;

		void ValidateParameters(Dictionary<string, string> parameters);

		Dictionary<string, string> OriginalExerciseParameteres { get; }
		Dictionary<string, string> ModifiedExerciseParameteres { get; }
		Dictionary<string, string> CurrentExerciseStatistics { get; set; }
        Dictionary<BabelSignal, object> VariablesToBabel { get; }
		string XmlStatistics { get; set; }
		IExerciseConfiguration CurrentExerciseConfiguration { get; set; }
		SimulatorInfo CurrentSimulatorInfo { get; set; }
		InfractionData[] ExerciseInfractions { get; set; }
		ExercisePoints ExercisePoints { get; set; }

		void Clear();
		void ClearVariable(string var);

		T GetVariableValue<T>(string name);
		/// <summary>
		/// The optional BabelSignal is the same key type that VariablesToBabel is indexed by.
		/// </summary>
		void SetVariableValue<T>(string name, T value, BabelSignal babelSignal = null);
	}
}
