/*
 * Shared base for camera state actions, holding the owner object, an optional target, a
 * behaviour-data slot and an angle-clamping helper.
 */
using HutongGames.PlayMaker;

using UnityEngine;

using Zenject;

namespace TellaDor.Services.AWSCamera
{
    public abstract class BaseCameraBehaviourAction : FsmStateAction
    {
        [RequiredField]
        public FsmOwnerDefault gameObject;

        public FsmGameObject targetObject;

        public FsmObject cameraBehaviourData;

        public static float ClampAngle(float a, float min, float max)
        {
            while (max < min) max += 360;
            while (a > max) a -= 360;
            while (a < min) a += 360;
            
            // After the loops, a lies in [min, min+360). Values in the gap snap to the nearer
            // bound: with min -20 and max 80, a=200 gives 170 below 180, so 80, while a=300 gives
            // -20.
            if (a > max)
            {
                if (((a - (max + min) * 0.5f)) < 180) return max;
                else return min;
            }
            return a;            
        }
    }
}
