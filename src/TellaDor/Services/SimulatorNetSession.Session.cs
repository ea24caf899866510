namespace TellaDor.Services
{
    /// <summary>
    /// A simulator found on the network by discovery: its address and port, the trainee logged in,
    /// its serial number and its status. The network service refreshes LastTimeStamp on every
    /// broadcast and drops sessions that stop broadcasting; the session list sets RowIndex.
    /// </summary>
    public class SimulatorNetSession
    {
        public SimulatorNetSession(string address, string port, IStudent student, string status, string serialNumber)
        {
            Address = address;
            Port = port;
            Student = student;
            SerialNumber = serialNumber;
            Status = status;
        }

        public string Address { get; private set; }
        public string Port { get; private set; }
        public IStudent Student { get; private set; }
        public string SerialNumber { get; private set; }
        /// <summary>
        /// The name of a <see cref="SimulatorStatus"/> member.
        /// </summary>
        public string Status { get; private set; }

        /// <summary>
        /// Time.time of the last broadcast received from this simulator.
        /// </summary>
        public float LastTimeStamp { get; set; }

        /// <summary>
        /// Position of the session in the displayed list.
        /// </summary>
        public int RowIndex { get; set; }

        public override string ToString()
        {
            return string.Format("{0}:{1} {2} {3}", Address, Port, SerialNumber, Status);
        }
    }
}
