/*
 * Pushes the value of isInfraction into the InfractionFSM component on the owning GameObject, once
 * on entry or on every frame when everyFrame is set.
 */
#region Namespaces

using HutongGames.PlayMaker;
using UnityEngine;
using Tooltip = HutongGames.PlayMaker.TooltipAttribute;

#endregion Namespaces

namespace TellaDor.PlayMaker.Actions
{
    [ActionCategory("Infraction")]
    public class Infraction : FsmStateAction
    {
        #region Public Fields

        public FsmBool isInfraction;

        [Tooltip("Repeat every frame.")]
        public bool everyFrame;

        #endregion Public Fields

        #region Private Fields

        private InfractionFSM infractionFsm;

        #endregion Private Fields

        #region PlayMaker Functions

        public override void Awake()
        {
            // Looked up once in Awake: the owner must carry an InfractionFSM component, because
            // GetComponent returns null otherwise and DoSetInfraction then fails.
            infractionFsm = this.Owner.GetComponent<InfractionFSM>();
        }

        public override void OnEnter()
        {
            DoSetInfraction();

            if (!everyFrame)
                Finish();
        }

        public override void OnUpdate()
        {
            DoSetInfraction();
        }

        #endregion PlayMaker Functions

        #region Other Functions

        private void DoSetInfraction()
        {
            // Reads the variable on every call, so with everyFrame on, a change to isInfraction is
            // forwarded on the next frame.
            infractionFsm.SetInfraction(isInfraction.Value);
        }

        #endregion Other Functions
    }
}
