/*
 * Stores and reads string parameters, each addressed by a string id.
 */
namespace TellaDor.HUD
{
    public interface ICanStoreParameters {
        void StoreParameter(string paramID, string paramValue);
        string GetParameter(string paramID);
    }
}
