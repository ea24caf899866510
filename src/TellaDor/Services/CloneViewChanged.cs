/*
 * A handler that receives, as a bool, whether the view is cloned.
 */
namespace TellaDor.Services {
    public delegate void CloneViewChanged(bool cloneValue);
}
