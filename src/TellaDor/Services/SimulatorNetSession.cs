/*
 * Session callbacks: one passes the latest session together with all sessions keyed by string, the
 * other passes the address string of a deleted session.
 */
using System.Collections.Generic;

namespace TellaDor.Services
{
    public delegate void SimulatorSessionReceived(SimulatorNetSession lastSession, Dictionary<string, SimulatorNetSession> allSessions);
    public delegate void SimulatorSessionDeleted(string address);
}
