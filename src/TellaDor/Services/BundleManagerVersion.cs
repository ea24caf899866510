/*
 * A callback type that receives a single result string.
 */
namespace TellaDor.Services
{
    public delegate void BundleManagerVersion(string result);
}
