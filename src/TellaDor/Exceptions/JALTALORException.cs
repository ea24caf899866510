namespace TellaDor.Exceptions
{
    /// <summary>
    /// Exception raised by the simulator's services and factories, carrying the same group and code
    /// as <see cref="SMKException"/> so the error table can resolve it ("group_code").
    /// </summary>
    public class JALTALORException : SMKException
    {
        public JALTALORException(int group, int code) : base(group, code, string.Format("Error {0}_{1}", group, code))
        {
        }

        public JALTALORException(int group, int code, string message) : base(group, code, message)
        {
        }
    }
}
