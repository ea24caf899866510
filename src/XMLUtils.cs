/*
 * Turns XmlSerializer text into objects of a given class and back. The input can be a string, a
 * file, or a file that outside the editor is first read through
 * Encryption.ReadEncryptedFile_ToString. Every reader uses the same settings from
 * SafeReaderSettings. A new serializer is built on each call.
 */
using System;
using UnityEngine;
using System.Xml.Serialization;
using System.Xml;
using System.IO;

public class XMLUtils
{

    public static T ParseMessage<T>(string message) where T : class
    {
        var sr = new StringReader(message);

        // Deserialize the XML data
        var serializer = new XmlSerializer(typeof(T));
        // "as T" gives null if the root element deserializes to an object that is not a T.
        var data = serializer.Deserialize(XmlReader.Create(sr, SafeReaderSettings())) as T;
        sr.Close();
        return data;
    }

    public static T ParseMessageFromFile<T>(string path) where T : class
    {
        var sr = new FileStream(path, FileMode.Open, FileAccess.Read);

        // Deserialize the XML data
        var serializer = new XmlSerializer(typeof(T));
        var data = serializer.Deserialize(XmlReader.Create(sr, SafeReaderSettings())) as T;
        sr.Close();
        return data;
    }

    public static T ParseMessageFromEncryptedFile<T>(string path) where T : class
    {
        T data;
        // In the editor the file is read as plain XML. Elsewhere it is parsed from the string that
        // the Encryption call returns for the path.
        if (Application.isEditor)
        {
            var sr = new FileStream(path, FileMode.Open, FileAccess.Read);

            // Deserialize the XML data
            var serializer = new XmlSerializer(typeof(T));
            data = serializer.Deserialize(XmlReader.Create(sr, SafeReaderSettings())) as T;
            sr.Close();
        }
        else
        {
            var sr = new StringReader(Encryption.ReadEncryptedFile_ToString(path));

            // Deserialize the XML data
            var serializer = new XmlSerializer(typeof(T));
            data = serializer.Deserialize(XmlReader.Create(sr, SafeReaderSettings())) as T;
            sr.Close();
        }

        return data;
    }

    public static string ConvertToString<T>(T message) where T : class
    {
        var sw = new StringWriter();
        var serializer = new XmlSerializer(typeof(T));

        serializer.Serialize(sw, message);
        string text = sw.ToString();
        sw.Close();
        return text;
    }

    public static string ConvertToString<T>(T message, Type[] extraTypes) where T : class
    {
        var sw = new StringWriter();
        // The extra types let the serializer write members whose runtime type differs from their
        // declared type.
        var serializer = new XmlSerializer(typeof(T), extraTypes);

        serializer.Serialize(sw, message);
        string text = sw.ToString();
        sw.Close();
        return text;
    }

    private static XmlReaderSettings SafeReaderSettings()
    {
        // Any DTD stops the reader with an exception, and with no resolver no external entities or
        // documents are loaded.
        return new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null };
    }

}
