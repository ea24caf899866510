/*
 * Holds the animator parameter hash shared by the cyclist recorder and player, computed once when
 * the type initializes.
 */
using UnityEngine;
namespace TellaDor.Services.Replay
{
    public class ReplayCyclistUtils
    {
        public static int TurningCoefId = Animator.StringToHash("TurningCoef");
    }
}
