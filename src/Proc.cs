/// <summary>
/// Plain holder pairing a process name with its Pid.
/// </summary>
internal class Proc
{
    public string Name;
    public int Pid;
}
