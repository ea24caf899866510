using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;
using UnityEngine;

namespace TellaDor.Exceptions
{
    /// <summary>
    /// Loads the error table once, at construction. A missing file or a duplicate key makes the
    /// constructor throw.
    /// </summary>
    public class ErrorResolver
    {
        private const string ERROR_ROOT_NODE_NAME = "ErrorDescriptions";
        private readonly Dictionary<string, ErrorDescriptor> errors;

        public ErrorResolver()
        {
            errors = Load(GetErrorDataPath());
        }

        public ErrorDescriptor GetErrorDescriptor(int group, int error, string exceptionMessage)
        {
            // For example, group 20 with error 1 gives the key "20_1".
            string key = group.ToString() + "_" + error.ToString();

            return GetErrorDescriptor(key, exceptionMessage);
        }

        public ErrorDescriptor GetErrorDescriptor(string key, string exceptionMessage)
        {
            if (errors.ContainsKey(key))
            {
                //returnMessage is a special id that is put into XML for some specific errors.
                //This serves for copying and showing the exception message from the .NET layer to the popup.
                //Doing this has been considered bad practice and it's only assumed because it was a requirement for a specific use case.
                //It's discouraged to do it in any context. Please don't.
                if (errors[key].ErrorMessage.Equals("{returnMessage}"))
                {
                    // The cached descriptor keeps "{returnMessage}"; this call gets a copy with its own message.
                    ErrorDescriptor cached = errors[key];
                    return new ErrorDescriptor(cached.GroupCode, cached.ErrorCode, exceptionMessage, cached.TechMessage, cached.MustLog, cached.MustInterrupExecution) { HiddenError = cached.HiddenError };
                }
                return errors[key];
            }
            else
            {
                // An unknown key returns a fallback with code 0 that has logging on and keeps the
                // exception text as its technical message.
                return new ErrorDescriptor(0, "0", "Error description not found in errors file", exceptionMessage, true);
            }

        }

        private string GetErrorDataPath()
        {
            string dataPath = string.Empty;
            string relativePath = "/configuration/errors/error_codes.xml";

            try
            {
                // Application.dataPath can throw when it is read inside a constructor in
                // development builds.
                dataPath = Application.dataPath;
            }
            catch (ArgumentException e)
            {
                dataPath = "D:/Users/DevUser/Desktop/Test Build/Output_Data";
                Debug.LogError(e.Message);
                Debug.LogError("Application.dataPath can not be used in a development build inside a constructor. Hardcoded datapath: " + dataPath + " will be used. Change this value in SMKLogger.GetErrorDataPath() if necessary");
            }

            return dataPath + relativePath;
        }

        private Dictionary<string, ErrorDescriptor> Load(string path)
        {
            FileStream fs = new FileStream(path, FileMode.Open, FileAccess.Read);
            XmlReader reader = XmlReader.Create(fs, new XmlReaderSettings() { DtdProcessing = DtdProcessing.Ignore, XmlResolver = null });
            XmlSerializer serializer = new XmlSerializer(typeof(ErrorDescriptor[]), new XmlRootAttribute() { ElementName = ERROR_ROOT_NODE_NAME });
            ErrorDescriptor[] deserializedErrors = (ErrorDescriptor[])serializer.Deserialize(reader);
            // Keys must match the format GetErrorDescriptor builds. Two entries with the same
            // group and error make ToDictionary throw.
            Dictionary<string, ErrorDescriptor> resultErrorDictionary = deserializedErrors.ToDictionary(item => item.GroupCode.ToString() + "_" + item.ErrorCode, item => item);
            fs.Close();

            return resultErrorDictionary;
        }
    }
}
