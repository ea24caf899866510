/*
 * Camera-side perception contract: Init, a roof flag with a change event carrying a bool, and a
 * tunnel hook whose forceOut parameter defaults to false.
 */
using TellaDor;
using System;

namespace Perception
{
    public interface ICameraPerceptionController
    {
        void Init();
        event System.Action<bool> OnCeilingChanged;
        bool IsRoofed { get; }
        void OnTunnel(bool forceOut = false);
    }
}
