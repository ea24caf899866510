/*
 * Lists login outcomes: continue is zero, then error and scheduled follow as one and two.
 */
namespace TellaDor.Services.Interop
{
    public enum LOGIN_CODES { LOGIN_CONTINUE = 0, LOGIN_ERROR, LOGIN_SCHEDULED }
}
