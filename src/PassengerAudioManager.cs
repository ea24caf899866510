/*
 * Plays the ticket validation event on this GameObject whenever PlayValidationSound is called.
 */
using TellaDor.Services.Audio.Managers;
using static TellaDor.Services.Audio.AudioConstants;

public class PassengerAudioManager : BaseAudioManager
{
    public void PlayValidationSound()
    {
        PlayEvent(Event.Ticket_Validation, gameObject);
    }
}
