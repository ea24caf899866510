/*
 * Reports an error by its group number, code number and message text.
 */
namespace TellaDor.Exceptions {
    public interface IErrorHandler {
        void RaiseError(int errGroup, int errCode, string exceptionMessage);
    }
}
