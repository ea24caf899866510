/*
 * A stackable popup panel that holds a GUI service, shows IPopupData either with or without a
 * Func<string, bool> callback, and closes.
 */
using TellaDor.Services;
using System;
using UnityEngine;

namespace TellaDor.HUD
{
	public interface IPopupPanel : IStackable
    {   
        GameObject firtSelectedObject { get; }
        IGUIService guiManager { get; set; }

        void Show(IPopupData data);
        void Show(IPopupData data, Func<string, bool> callback);
        void Close();
	}
}
