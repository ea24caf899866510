/*
 * Builds, sends and parses the SOAP messages for the advert web services. GetAdvertisersWS and
 * NotifyViewingsWS write a request here and pass it to SendMessage, which uses a new Dynadvert
 * client on each call, then read the reply back into a return code. Each reader walks the XML
 * forward, keeping the name of the last opened element so the text after it can be matched.
 * Parsing also leaves static state behind: the session ID and the list of ad space IDs, which
 * every advertisers response replaces.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;
using DynadvertDLL;
using UnityEngine;

public class DynAdvert
{
    private static string sessionID = "";

    private static List<int> adSpaces;

    /// <summary>
    /// One zero element, so isOK accepts only code 0.
    /// </summary>
    private static readonly int[] okErrorCodes = new int[1];

    public static string WriteGetAdvertisersRequest()
    {
        StringBuilder stringBuilder = new StringBuilder();
        return stringBuilder.ToString();
    }

    public static string WriteNotifyViewingsRequest()
    {
        StringBuilder stringBuilder = new StringBuilder();
        return stringBuilder.ToString();
    }

    public static string SendMessage(string request)
    {
        Dynadvert dynadvert = new Dynadvert();
        return dynadvert.sendSoapMessage(request);
    }

    /// <summary>
    /// Returns RETURN_CODE, or -777 (the value of AuthenticationWebServices.internalErrorCode) when
    /// the reply has none; a non-numeric RETURN_CODE, ADVERTISER_ID or AD_SPACE_ID makes int.Parse
    /// throw.
    /// </summary>
    public static int ReadGetAdvertisersResponse(string response)
    {
        int result = -777;
        string text = "";
        int num = 0;
        adSpaces = new List<int>();
        using (XmlReader xmlReader = XmlReader.Create(new StringReader(response)))
        {
            while (xmlReader.Read())
            {
                switch (xmlReader.NodeType)
                {
                    case XmlNodeType.Element:
                        text = xmlReader.Name;
                        break;
                    // Closing an AD_SPACE_CONFIGURATION stores the ID seen inside it and resets
                    // it, so a configuration without AD_SPACE_ID adds 0; for example, two
                    // configurations holding 12 and 15 leave adSpaces as [12, 15].
                    case XmlNodeType.EndElement:
                        if (xmlReader.Name == "AD_SPACE_CONFIGURATION")
                        {
                            adSpaces.Add(num);
                            num = 0;
                        }

                        break;
                    case XmlNodeType.Text:
                        switch (text)
                        {
                            case "SESSION_ID":
                                sessionID = xmlReader.Value;
                                break;
                            case "RETURN_CODE":
                                result = int.Parse(xmlReader.Value);
                                break;
                            case "ADVERTISER_ID":
                                int.Parse(xmlReader.Value);
                                break;
                            case "AD_SPACE_ID":
                                num = int.Parse(xmlReader.Value);
                                break;
                        }

                        // Clearing the name means only the first text node after an opening tag is
                        // matched, not text that follows a closing child.
                        text = "";
                        break;
                }
            }

            // Clears the shared return message, which the WS ReadResponse reads right after this
            // returns.
            AuthenticationWebServices.SetReturnMessage("");
            xmlReader.Close();
            return result;
        }
    }

    public static int ReadNotifyViewingsResponse(string response)
    {
        int result = -777;
        string text = "";
        using (XmlReader xmlReader = XmlReader.Create(new StringReader(response)))
        {
            while (xmlReader.Read())
            {
                switch (xmlReader.NodeType)
                {
                    case XmlNodeType.Element:
                        text = xmlReader.Name;
                        break;
                    case XmlNodeType.Text:
                        if (text != null)
                        {
                            if (text == "RETURN_CODE")
                            {
                                result = int.Parse(xmlReader.Value);
                            }
                        }

                        text = "";
                        break;
                }
            }

            AuthenticationWebServices.SetReturnMessage("");
            xmlReader.Close();
            return result;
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
