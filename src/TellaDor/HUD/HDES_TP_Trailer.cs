using UnityEngine;
using UnityEngine.UI;

namespace TellaDor.HUD
{
    /// <summary>
    /// Box-opening and trailer brake images, plus three images for the locked, unlocked and lock
    /// states.
    /// </summary>
    public class HDES_TP_Trailer : AbstractHComponentDescriptor
    {
        ///////////
        // Open- //
        // ning  //
        // Box   //
        ///////////
        //Open Case
        public Image OpenningBox;

        //Trailer brake
        public Image TrailerBrake;

        ///////////
        // Lock- //
        // ed    //
        // Subje //
        // ct    //
        ///////////
        public Image LockedSubject;

        public Image UnlockedSubject;

        public Image LockSubject;
    }
}
