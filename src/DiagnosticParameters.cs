/*
 * Keeps one static internet flag, which SMKDiagnosticTool sets from the CONNECTION diagnostic
 * parameter.
 */
using UnityEngine;

public static class DiagnosticParameters
{
    private static bool isInternetOK;

    public static bool IsInternetOK()
    {
        return isInternetOK;
    }

    public static void SetIsInternetOK(bool isInternetOK)
    {
        DiagnosticParameters.isInternetOK = isInternetOK;
    }
}
