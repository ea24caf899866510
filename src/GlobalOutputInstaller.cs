using TellaDor.Services;
using TellaDor.Exceptions;
using System;
using UnityEngine;
using Zenject;

/// <summary>
/// Global installer of the <see cref="IOutputService"/> depending if the simulator is running in instructor mode or not.
/// </summary>
public class GlobalOutputInstaller : JALTALORMonoInstaller
{
	#region Serialized properties

	private readonly string logTag = "Output Installer";

	[SerializeField]
	private GameObject outputSystem;

	#endregion

	#region Installer Methods

	/// <summary>
	/// <b>Global Output Installer</b>, called from Zenject. This method bind the Global Output service depending if it is running in instructor or simulation mode
	/// </summary>
	public override void InstallBindings()
	 {
		Debug.Log(logTag + " Installing Global Output Installer");
		
		// One OutputService instance is created from the prefab and shared by all three interface
		// bindings below.
		Container.Bind<OutputService>().FromComponentInNewPrefab(outputSystem).AsSingle();

		Container.Bind<IGlobalService>().To<OutputService>().FromResolve();
		Container.Bind<IOutputService>().To<OutputService>().FromResolve();
		Container.Bind<IDisposable>().To<OutputService>().FromResolve();
		
		// Must run after the static Configuration and SimMode are set by GlobalInstaller, since
		// both are read here.
		TryInstallServices ();
    }

	/// <summary>
	/// Initialization of the babel and 3dof outputs
	/// </summary>
	private void TryInstallServices()
	{
		//If it is editor test for 3dof or Babel and configuration has no babel force flag, install correspond one service
		if (SimMode.InstallationMode == TellaDor.SimulatorModes.Mode.Simulation && !Configuration.IsOtherSimulatorInstanceRunning) 
		{	
			// Try initialize babel
			bool noBabelForce ;
			// The force flag applies only when the key exists and is true; a missing key falls
			// through to a real Babel attempt.
			if (Configuration.TryGetValue ("Configuration_No_Babel_Force", out noBabelForce) && noBabelForce)
			{
				InstallFakeBabelOutput ();
			}
			else
			{
				if (BabelInput.InitializeBabel ())
				{
					InstallBabelOutput ();
				}
				else
				{
					InstallBabelError (); 
				}
			}			

			//Try initialize 3dof
			if (SMK3DOFHandler.Initialize3DOF ()) 
			{
				Install3DOFOutput ();
			}
			else 
			{
				Install3DOFError ();
			}	
		} 
		else 
		{
			//Install Babel and 3DOF dummy outputs
			InstallFakeBabelOutput ();

			InstallFakePlatformOutput ();
		}
	}

	/// <summary>
	/// Install the babel output service
	/// </summary>
	private void InstallBabelOutput()
	{
		Container.Bind<IForceFeedbackService>().To<ForceFeedbackService>().AsSingle();
		Debug.Log(string.Format("{0} Babel Found. Status {1}. Installing Output for Babel.", logTag, BabelInput.initStatusCode));
	}

	private void InstallBabelError()
	{
		string message = string.Format("BABEL error {0}. Installing Output for Editor", BabelInput.initStatusCode);
		// Math.Abs turns a negative init code into a positive error number, e.g. -3 becomes 3.
		JALTALORException ex = new JALTALORException(ErrorType.Babel, Math.Abs( BabelInput.InitBabelCode ), message);
		Debug.LogWarning(logTag + " " + ex.Message);
		Container.Bind<IForceFeedbackService>().To<CheckForcefeedbackService>().AsSingle();
		Debug.Log(logTag + " Babel Output will be fake");
	}

	private void InstallFakeBabelOutput()
	{
		Container.Bind<IForceFeedbackService>().To<FakeForcefeedbackService>().AsSingle();
		Debug.Log(logTag + " Output Editor Installer. Babel Output will be fake");
	}


	private void Install3DOFOutput()
	{
		string controllerName;
		Configuration.TryGetValue("Product_Platform_Controller", out controllerName);

		// The configured name must resolve through Type.GetType to a type implementing
		// IPlatformService.
		var platformController = Type.GetType(controllerName);

		Container.Bind<IPlatformService>().To(platformController).AsSingle();

		string message = string.Format("Babel Found. Status {0}. Installing Output for 3DOF. Platform Controller: {1}", BabelInput.initStatusCode, platformController.Name);
		Debug.Log(logTag + " " + message);
	}

	private void Install3DOFError()
	{
		Debug.LogWarning(logTag + " Platform Not Found. Installing Output for Editor");
		Container.Bind<IPlatformService>().To<CheckPlatformService>().AsSingle();
		Debug.Log(logTag + " Output Editor Installer. Platform Output will be check");
	}

	private void InstallFakePlatformOutput()
	{
		Container.Bind<IPlatformService>().To<FakePlatformService>().AsSingle();
		Debug.Log(logTag + " Output Editor Installer. Platform Output will be fake");
	}

	#endregion
}
