using Rewired;
using TellaDor;
using TellaDor.SimulatorModes;
using TellaDor.Services;
using TellaDor.Exceptions;
using System;
using UnityEngine;
using Zenject;

/// <summary>
/// Global installer of the <see cref="IInputService"/> depending if the simulator is running in instructor mode or not.
/// </summary>
public class GlobalInputInstaller : JALTALORMonoInstaller
{
	private readonly string logTag = "Input Installer";

	[SerializeField]
	private GameObject	inputSystem;

	#region Installer Methods

	/// <summary>
	/// <b>Global Input Installer</b>, called from Zenject. This method bind the input depending if it is running in instructor or simulation mode
	/// </summary>
	public override void InstallBindings()
	{
		Debug.Log(logTag + " Installing GlobalInputInstaller");

		//Initialize Input

		InitializeInputSystem();
	}

	/// <summary>
	/// Initialize the input system with the different scenarios: PI, editor or normal
	/// </summary>
	private void InitializeInputSystem()
	{
		// InputHelper is bound in every mode, before any early return below, so all branches can
		// resolve it.
		Container.Bind<InputHelper>().AsSingle();
		
		// Store the searched player id name for Rewired to was used by Babel.
		DefineInputPlayerName();

		// Instructor mode takes only the PI filter chain and skips hardware, mappers and scripting
		// events.
		if (SimMode.InstallationMode == Mode.Instructor)
		{
			InitializeInputForPI();
			return;
		}

		// When another simulator instance holds the hardware, this instance falls back to the
		// filtered editor chain and never touches Babel.
		if (Configuration.IsOtherSimulatorInstanceRunning)
		{
			InitializeInputForEditorWithFilter();
			return;
		}
		
		// The order below only affects binding declaration; Zenject resolves the services later,
		// so these calls can be reordered without changing construction order.
		InitializePIEventsInput();

		InitializeScriptingEventsInput();

		InitializeMappers();

		TryInstallBabel();

		InitializeOnGUIInput();
	}

	/// <summary>
	/// Bind the input mappers used by the simulator.
	/// </summary>
	private void InitializeMappers()
	{
		Container.Bind<IMapper>().To<IgnitionKeyMapper>().AsSingle();
	}

	/// <summary>
	/// Define the player input name that will be used to map the axis and inputs from the sit hardware to rewired.
	/// </summary>
	private void DefineInputPlayerName()
	{
		string playerName;
		Configuration.TryGetValue("Product_Input_PlayerName", out playerName);
		string message = "Input Player Name Installed: " + playerName;
		Debug.Log(logTag + " " + message);
		Container.BindInstance(playerName).WithId("InputPlayerName");
	}

	/// <summary>
	/// Perform the input services instalation for the <see cref="BabelInput"/>
	/// </summary>
	private void TryInstallBabel()
	{

		if (BabelInput.Exists())
		{
			// Hardware controller bindings are added only when Babel exists, and the unfiltered
			// Rewired binding is used in that case instead of the decorator chain.
			InitializaInputForSimulatorHardware();

			InitializeInputForEditorWithoutFilter();
			string message = string.Format("Babel Found. Status {0}. Installing Input for Babel", BabelInput.initStatusCode);
			Debug.Log(logTag + " " + message);
		}
		else
		{
			string message = string.Format("BABEL error {0}. Installing Input for Editor", BabelInput.initStatusCode);
			JALTALORException ex = new JALTALORException(ErrorType.Input, 2, message);
			Debug.LogException(ex);
			Debug.LogError(logTag + " " + ex.Message);
			// On Babel failure the filtered chain is bound instead, so exactly one IInputService
			// root exists in either branch.
			InitializeInputForEditorWithFilter();
		}
	}

	/// <summary>
	/// Initialize the input for the OnGUI instance. only in Editor or with a test that not be written yet.
	/// In a normal release or pi this initialize will not the used.
	/// </summary>
	private void InitializeOnGUIInput()
	{
		Container.BindInterfacesTo<OnGUIControllerForRewired>().AsSingle();
	}

	/// <summary>
	/// To allow the controller only was used by the simulator when babel will not to be used
	/// </summary>
	private void InitializeInputForEditorWithoutFilter()
	{
		Debug.Log(logTag + " Initialize Input For Editor Without Filter");

		Container.BindInterfacesTo<RewiredInputSystem>().FromComponentInNewPrefab(inputSystem).AsSingle();

		Container.BindInterfacesTo<InputMapSystem>().FromComponentInNewPrefab(inputSystem).AsSingle();
	}

	/// <summary>
	/// Create the corresponding decorators and bind it for Simulation without Babel or Pi when is running alone without simulator.
	/// The decorator pattern is used of three ways.
	/// The input controller will perform the methods obtains in the decorators list in the order in which they are in the array decorators, until reach the Invert Filter.
	/// </summary>
	private void InitializeInputForEditorWithFilter()
	{
		Debug.Log(logTag + " Initialize Input For Editor With Filter");

		// The first decorator in this array must be always the invert decorator to invert the values geted from the controller
		DecorateInput(new Type[] { typeof(InvertFilter), 
			typeof(FlankFilter),
			typeof(DialFilter),
			typeof(AxisFlankFilter)});

		Container.BindInterfacesTo<InputMapSystem>().FromComponentInNewPrefab(inputSystem).AsSingle();
	}

	/// <summary>
	/// Create the decorator linked list, the linked create the order of the methods actions
	/// </summary>
	/// <param name="decorators"></param>
	private void DecorateInput(Type[] decorators)
	{
		int i = 0;
		// i is declared outside the loop because its final value (decorators.Length) is used after
		// the loop to pick the last decorator.
		for (; i < decorators.Length; i++)
		{
			Type decorator = decorators[i];

			Container.Bind(decorator).AsSingle();
			
			// Each decorator is resolved from its single instance, so its lifecycle interfaces
			// share the same object that sits in the chain.
			Container.Bind<IInitializable>().To(decorator).FromResolve();
			Container.Bind<ITickable>().To(decorator).FromResolve();
			Container.Bind<IDisposable>().To(decorator).FromResolve();

			// An empty array would leave i at 0 and make decorators[i - 1] below index out of
			// range, so at least one decorator is required.
			if (i == 0)
			{
				// Lasted method
				Container.Bind<IInputService>().To(decorator).FromResolve();
				Container.Bind<IGlobalService>().To(decorator).FromResolve();
			}
			else
			{
				//Decorator created, point to the previous method
				Type previousDecorator = decorators[i - 1];
				// The WhenInjectedInto condition keeps this binding from matching any consumer
				// other than the previous decorator.
				Container.Bind<IInputService>().To(decorator).FromResolve().WhenInjectedInto(previousDecorator);
			}
		}

		//The input connector with Rewired must be the lasted decorator in the list.
		Container.Bind<RewiredInputSystem>().FromComponentInNewPrefab(inputSystem).AsSingle();
		// RewiredInputSystem closes the chain: it is the IInputService injected into the last
		// decorator, for example AxisFlankFilter with the four-entry array above.
		Container.Bind<IInputService>().To<RewiredInputSystem>().FromResolve().WhenInjectedInto(decorators[i - 1]);
		Container.Bind<IInitializable>().To<RewiredInputSystem>().FromResolve();
		
	}

	/// <summary>
	/// Create the corresponding decorators and bind it for Simulation using pi.
	/// </summary>
	private void InitializeInputForPI()
	{
		Debug.Log(logTag + " Initialize Input For PI With Filter");

		Container.BindInterfacesTo<PIFilter>().AsSingle();

		// The Rewired system is visible only to PIFilter, so PIFilter is the IInputService
		// everyone else receives.
		Container.BindInterfacesTo<RewiredInputSystem>().FromComponentInNewPrefab(inputSystem).AsSingle().WhenInjectedInto<PIFilter>();

		Container.BindInterfacesTo<InputMapSystem>().FromComponentInNewPrefab(inputSystem).AsSingle();
	}

	/// <summary>
	/// To allow the PI impose the values in the input system.
	/// </summary>
	private void InitializePIEventsInput()
	{
		Debug.Log(logTag + " Initialize PI Events");
		Container.BindInterfacesTo<NetControllerForRewired>().AsSingle();
	}

	/// <summary>
	/// To allow the invocation of the methods contained in the input interface from the scripting method instead to be called throw the Input system.
	/// We use in NBS for some button input.
	/// </summary>
	private void InitializeScriptingEventsInput()
	{
		Debug.Log(logTag + " Initialize Scripting Events");

		Container.BindInterfacesAndSelfTo<FalseEventsControllerForRewired>().AsSingle();
	}

	/// <summary>
	///  Complete the input process if the simulator come with a designated controller connected to it.
	/// </summary>
	private void InitializaInputForSimulatorHardware()
	{
		string controllerName;
		// A product without this key simply has no hardware controller bound; this is not treated
		// as an error.
		if (!Configuration.TryGetValue("Product_BabelController", out controllerName))
		{
			Debug.Log(logTag + " Babel Controller Not Found For This Product.");
			return;
		}

		// The configured value must be an assembly-qualified or resolvable type name, since
		// Type.GetType returns null for names it cannot find.
		var simulatorController = Type.GetType(controllerName);
		Container.Bind(simulatorController).AsSingle();
		Container.Bind<IInitializable>().To(simulatorController).FromResolve();
		Container.Bind<IDisposable>().To(simulatorController).FromResolve();
		string message = "Initialize Input For Simulator Hardware: " + simulatorController.Name;
		Debug.Log(logTag + " " + message);
	}
}
#endregion
