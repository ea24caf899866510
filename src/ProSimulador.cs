/*
 * Declares two cdecl entry points of the native WebServices/ProSimuladorCOM library; strings go in
 * with default DllImport marshaling, and sendSOAPMessage hands back a raw pointer that callers
 * must convert.
 */
using System;
using System.Net.Security;
using System.Runtime.InteropServices;
using System.Security.Cryptography.X509Certificates;
using ProSimuladorDLL;
using UnityEngine;

public class ProSimulador
{
    [DllImport("WebServices/ProSimuladorCOM", CallingConvention = CallingConvention.Cdecl, EntryPoint = "sendSOAPMessage")]
    public static extern IntPtr sendSOAPMessage(string request);

    [DllImport("WebServices/ProSimuladorCOM", CallingConvention = CallingConvention.Cdecl, EntryPoint = "sendLog")]
    public static extern void sendLog(string serialNumber, string hwid, string title, string message, string timeStamp, string tag);
}
