/*
 * A handler that receives the new ceiling flag as a bool.
 */
namespace TellaDor.Services {
    public delegate void CeilingChanged(bool value);
}
