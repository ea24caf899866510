/*
 * Watches a script file for changes by comparing MD5 hashes of its text, and copies the new text
 * into an input field when the hash changes.
 */
using MojoSharp.IO;
using System.Collections;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using TMPro;
using UnityEngine;

public class ScriptHashChecker
{
    public IEnumerator IRefresh(string scriptPath, TMP_InputField textArea)
    {
        WaitForSeconds waitTime = new WaitForSeconds(5.0f);
        // The first hash is taken as soon as the coroutine starts, so the file must exist then or
        // File.ReadAllText throws.
        string lastHash = ByteArrayToString(GenerateHashCode(scriptPath));
        while (true)
        {
            yield return waitTime;

            if (!File.Exists(scriptPath))
            {
                // The watch ends when the file is deleted; otherwise it polls every five seconds
                // for as long as the coroutine runs.
                yield break;
            }
            
            string newHash = ByteArrayToString(ScriptHashChecker.GenerateHashCode(scriptPath));

            if( newHash != lastHash)
            {
                lastHash = newHash;
                textArea.text = FileIO.ReadScript(scriptPath);
            }
        }
    }


    public static byte[] GenerateHashCode(string filePath)
    {
        string textString = File.ReadAllText(filePath);
        byte[] textAsByte = Encoding.ASCII.GetBytes(textString);
        return new MD5CryptoServiceProvider().ComputeHash(textAsByte);
    }

    public static string ByteArrayToString(byte[] arrayInput)
    {
        int i;
        StringBuilder stringBuilder = new StringBuilder(arrayInput.Length);
        for (i = 0; i < arrayInput.Length ; i++)
            stringBuilder.Append(arrayInput[i].ToString("X2"));
        return stringBuilder.ToString();
    }

    public static string StringHashCode(string filePath)
    {
        return ByteArrayToString(ScriptHashChecker.GenerateHashCode(filePath));
    }



}
