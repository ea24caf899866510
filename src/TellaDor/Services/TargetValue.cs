/*
 * Callback reporting a DriverTargetService target key together with an ITargetValue.
 */
using UnityEngine;

namespace TellaDor.Services
{
    public delegate void TargetChange(DriverTargetService.TargetKey targetType, ITargetValue targetValue);
}
