/*
 * Reads the reply of the native checkParameters diagnostic. ReadCheckParametersResponse walks its
 * XML, returns RETURN_CODE, and passes each PARAMETER's NAME and STATE to SetParameter, which
 * stores the CONNECTION state in DiagnosticParameters.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Xml;
using UnityEngine;

public static class SMKDiagnosticTool
{
    /// <summary>
    /// A single zero element, so isOK accepts only 0.
    /// </summary>
    private static readonly int[] okErrorCodes = new int[1];

    [DllImport("WebServices/SMK_Diagnostic_Tool", CallingConvention = CallingConvention.Cdecl, EntryPoint = "checkParameters")]
    public static extern IntPtr checkParameters();

    public static int ReadCheckParametersResponse(string response)
    {
        // -777 is returned when no RETURN_CODE is present; a non-numeric RETURN_CODE or STATE
        // makes Int32.Parse throw.
        var result = -777;
        var elementName = "";
        // name and state are not reset after a PARAMETER, so one lacking NAME or STATE reuses the
        // previous values.
        var name = "";
        var state = 0;
        XmlReader xmlReader = XmlReader.Create(new StringReader(response));
        while (xmlReader.Read())
        {
            switch (xmlReader.NodeType)
            {
                case XmlNodeType.Element:
                    elementName = xmlReader.Name;
                    break;
                case XmlNodeType.EndElement:
                    var nameElement = xmlReader.Name;
                    // Example: <PARAMETER><NAME>CONNECTION</NAME><STATE>1</STATE></PARAMETER> sets
                    // the internet flag to true when the PARAMETER closes.
                    if (nameElement != null && nameElement == "PARAMETER")
                    {
                        SetParameter(name, state);
                    }
                    break;
                case XmlNodeType.Text:
                    switch (elementName)
                    {
                        case "RETURN_CODE":
                            result = Int32.Parse(xmlReader.Value);
                            break;
                        case "NAME":
                            name = xmlReader.Value;
                            break;
                        case "STATE":
                            state = Int32.Parse(xmlReader.Value);
                            break;
                    }

                    // Only the first text node after an opening tag is matched to that tag.
                    elementName = "";
                    break;
            }
        }
        AuthenticationWebServices.SetReturnMessage("");
        xmlReader.Close();
        return result;
    }

    private static void SetParameter(string name, int state)
    {
        var nameElement = name;
        // Other names are ignored; for CONNECTION, a state other than 0 or 1 throws, and the
        // exception leaves ReadCheckParametersResponse too.
        if (nameElement != null && nameElement == "CONNECTION")
        {
            switch (state)
            {
                case 0:
                    DiagnosticParameters.SetIsInternetOK(false);
                    break;
                case 1:
                    DiagnosticParameters.SetIsInternetOK(true);
                    break;
                default:
                    throw new Exception("Invalid state " + state + " in parameter " + name);
            }
        }
    }

    public static bool isOK(int errorCode)
    {
        for (int i = 0; i < okErrorCodes.Length; i++)
        {
            if (okErrorCodes[i] == errorCode)
            {
                return true;
            }
        }

        return false;
    }
}
