/*
 * Reads an XML array of Param elements under a root element named by the caller and returns them
 * keyed by Param.key. In the editor the file is read directly; elsewhere the path goes to
 * Encryption.ReadEncryptedFile_ToString and the returned string is parsed. Both readers prohibit
 * DTDs and have no XmlResolver, so external entities are never resolved.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;
using TellaDor.Configuration;
using UnityEngine;


public class ParamUtils {

    #region params load file methods

    public static Dictionary<string, Param> LoadParamFile(string path, string rootNodeName)
    {
        Dictionary<string, Param> paramDict;
        if (Application.isEditor)
        {
            FileStream fs = new FileStream(path, FileMode.Open, FileAccess.Read);
            XmlSerializer ser = new XmlSerializer(typeof(Param[]), new XmlRootAttribute
            {
                ElementName = rootNodeName
            });

            var @params = (Param[])ser.Deserialize(XmlReader.Create(fs, new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null }));
            // ToDictionary throws ArgumentException if two params share a key.
            paramDict = @params.ToDictionary(item => item.key, item => item);
            
            fs.Close();
        }
        else {
            StringReader reader = new StringReader(Encryption.ReadEncryptedFile_ToString(path));
            XmlSerializer ser = new XmlSerializer(typeof(Param[]), new XmlRootAttribute
            {
                ElementName = rootNodeName
            });

            var @params = (Param[])ser.Deserialize(XmlReader.Create(reader, new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null }));
            paramDict = @params.ToDictionary(item => item.key, item => item);

            reader.Close();
        }
        return paramDict;
    }
    #endregion
}
