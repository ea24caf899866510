using MojoSharp.SmartObjects.Attributes;
using UnityEngine;
#if UNITY_EDITOR
using MojoSharp.Editor.Utils;
using UnityEditor;
#endif

namespace MojoSharp.SmartObjects
{
    public class SmartAsset : SmartObject
    {
        [SmartMethod("Method Executed On Asset Hit")]
        public void OnHit()
        {
            Execute("OnHit");
        }

        private void OnCollisionEnter(Collision collision)
        {
            OnHit();
        }
    }
}
