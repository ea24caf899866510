/*
 * Declares a scene service that adds rearviews from descriptors, switches the left and right sides
 * with matching events, lists their cameras, and randomizes and checks mirror regulation.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace TellaDor.Services
{
	public interface IRearviewService : ISceneService
	{
		event Action<bool> OnRightSwitched;
		event Action<bool> OnLeftSwitched;

		void AddRearview(RearviewDescriptor rearviewDescriptor);
        RearviewConfiguration GetConfigurations();
        void SwitchLeftRearviews(bool on);
        void SwitchRightRearviews(bool on);

        List<Camera> GetRearviewCameras();

        void RandomizeMirrorsRegulation();
        bool CheckMirrorsRegulation();
	}
}
