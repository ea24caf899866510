/// <summary>
/// Holds one static return message, which the XML response readers clear and the web services
/// attach to their results.
/// </summary>
public class AuthenticationWebServices
{
    public const int internalErrorCode = -777;

    private static string returnMessage = "";

    public static void SetReturnMessage(string message)
    {
        returnMessage = message;
    }

    public static string GetReturnMessage()
    {
        return returnMessage;
    }
}
