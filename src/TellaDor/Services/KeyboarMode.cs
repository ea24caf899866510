/*
 * Mode values Default, Menu, Driving and Instructor; Default is 0.
 */
namespace TellaDor.Services
{
    public enum KeyboarMode
    {
        Default,
        Menu,
        Driving,
        Instructor
    }
}
