/*
 * Blocks use of the program under one particular Windows account. On entering the state it
 * compares the logged-in user name without regard to case, and on a match stores an error popup in
 * ErrorMessage and fires InvalidWindowsUserName. It finishes either way.
 */
using System;
using HutongGames.PlayMaker;
using TellaDor.HUD;
using UnityEngine;

namespace TellaDor.PlayMaker.Actions
{
    [ActionCategory("SMK SimFleet")]
    public class CheckSMKSimUserAction : FsmStateAction
    {
        public FsmEvent InvalidWindowsUserName;

        public FsmObject ErrorMessage;

        public override void OnEnter()
        {
            base.OnEnter();

            // getting the environment variable of the username that has loged in
            string userName = Environment.UserName;
            if (userName.ToLower().Equals("simoperator"))
            {
                var data = ScriptableObject.CreateInstance<PopUpData>();
                data.title = "ERROR [8.25]";
                data.message = "Texercise_aux_17_9";
                ErrorMessage.Value = data;

                Fsm.Event(InvalidWindowsUserName);
            }

            Finish();
        }
    }
}
