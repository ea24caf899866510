/*
 * Lists the rearview switch actions, stored as short codes in replay records.
 */
namespace TellaDor.Services.Replay {
   public class ReplayRearviewsCommon {
      public enum RearviewActions : short {
         RightOn = 0,
         RightOff = 1,
         LeftOn = 2,
         LeftOff = 3,
         None = 4
      }
   }
}
