/*
 * Lists starter states: off, contact, starting, started and standby.
 */
namespace TellaDor.Vehicles
{
    public enum STARTER_STATE { OFF, CONTACT, STARTING, STARTED, STANDBY }
}
