using TellaDor.Configuration;
using TellaDor.Exceptions;
using SMKCerberusSRA.Net;
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using UnityEngine;
using Zenject;

namespace TellaDor.Services
{
    /// <summary>
    /// <para>Implementación de ICerberus a través de Cerberus <see cref="ICerberus"/></para>
    /// </summary>
    public class Cerberus : ICerberus
    {
        #region defines
        /// <summary>
        /// Sent as TIME_OUT in every CHECK_SIM_REQUEST. Being a constant, no caller or
        /// configuration value can change it.
        /// </summary>
        private const int timeOut = 3; //Timeout ws chequeo de simulador
        #endregion

        #region propertys
        /// <summary>
        /// The library object is created on first use. If its constructor throws, the error is
        /// logged and rethrown as SMKException (32, 5), and _cerberin stays null, so the next
        /// access tries again. While webservices are disabled, the public calls return fixed XML
        /// and never touch this property.
        /// </summary>
        private SMKCerberusSRA.Net.Cerberus Cerberin
        {
            get
            {
                if (_cerberin == null)
                {
                    try
                    {
                        _cerberin = new SMKCerberusSRA.Net.Cerberus();
                    }
                    catch (Exception e)
                    {
                        string message = "Cerberus: SMKCerberusSRA.Net.Cerberus creation failed.";
                        // The failure is logged twice, once as an exception and once as plain
                        // text. A separate instance with the same codes is then thrown to the
                        // caller.
                        Debug.LogException(new SMKException(32, 5, message + "\n" + e.ToString()));
                        Debug.LogError(message);
                        throw new SMKException(32, 5, message + "\n" + e.ToString());
                    }
                }

                return _cerberin;
            }
        }
        #endregion
        private SMKCerberusSRA.Net.Cerberus _cerberin;
        private bool saveLog;

        /// <summary>
        /// These are the RETURN_CODE values counted as success by isOK and isOKNoActive.
        /// </summary>
        private readonly int[] okErrorCodes = { 0, 1 };

        private IConfiguration configuration;

        /// <summary>
        /// <para>De esta instancia de Dictionary podemos extraer directamente cada uno de los valores de clave/valor que nos trae la estructura devuelta por Cerberus en el checkSim.</para>
        /// </summary>
        private Dictionary<string, string> CheckSimParameters;
        /// <summary>
        /// Each dictionary holds the child elements of the last response of its kind. Keys are
        /// element names and values are their inner XML.
        /// </summary>
        private Dictionary<string, string> SerialNumberParameters;
        private Dictionary<string, string> HWIDParameters;
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="configuration"></param>
        public Cerberus(IConfiguration configuration)
        {
            // These dictionaries are created once and reused. ReadXML adds or overwrites keys but
            // never removes them, so a key from an earlier response stays until a later response
            // of the same kind replaces it.
            CheckSimParameters = new Dictionary<string, string>();
            SerialNumberParameters = new Dictionary<string, string>();
            HWIDParameters = new Dictionary<string, string>();

            this.configuration = configuration;
        }

        /// <summary>
        /// Invoca el Cerberus.checkSim
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public string CheckSim(string request)
        {
            string response;

            // Only the exact string "0" selects the fixed sample response, and then the library is
            // neither created nor called. Any other value goes to the web service.
            if (this.configuration.GetValue("Configuration_EnableWebservices") == "0")
                return @"<CHECK_SIM_RESPONSE><AGXLicense>foo</AGXLicense><ACTIVE>true</ACTIVE><DOWNLOAD>true</DOWNLOAD><UPDATE>true</UPDATE><CLOSE>0</CLOSE><AUTHENTICATION_TYPE>0</AUTHENTICATION_TYPE><SVN_SIM_URL>svn://svn.example/ObrirexProductionCloneIntregation/branches/20140709_Preproduction_4_5_32bits</SVN_SIM_URL><SVN_SIM_REVISION>-1</SVN_SIM_REVISION><SVN_SIM_USERNAME>svn_user</SVN_SIM_USERNAME><SVN_SIM_PASSWORD>SVN_PASSWORD_PLACEHOLDER</SVN_SIM_PASSWORD><SVN_EXT_URL>false</SVN_EXT_URL><SVN_EXT_REVISION>150</SVN_EXT_REVISION><SVN_EXT_USERNAME>###(5 characters)###</SVN_EXT_USERNAME><SVN_EXT_PASSWORD>###(5 characters)###</SVN_EXT_PASSWORD><SIM_INFO><SERIAL_NUMBER>Unity_Editor_SN</SERIAL_NUMBER><HWID>PDNTF00WD6DIK8</HWID><SIM_IP>192_168_1_122</SIM_IP><TEST_MODE></TEST_MODE></SIM_INFO><BATCH>del ""C:\Simulators\SimescarCorePreproduction\Launcher_Data\SVN.log""</BATCH><INTERNAL_VERSION>2</INTERNAL_VERSION><RETURN_CODE>0</RETURN_CODE><RETURN_MESSAGE>Transacción OK</RETURN_MESSAGE><SW_TYPES><SW_TYPE_ID>0</SW_TYPE_ID><SW_TYPE_ID>1</SW_TYPE_ID><SW_TYPE_ID>2</SW_TYPE_ID><SW_TYPE_ID>3</SW_TYPE_ID><SW_TYPE_ID>4</SW_TYPE_ID><SW_TYPE_ID>5</SW_TYPE_ID><SW_TYPE_ID>6</SW_TYPE_ID><SW_TYPE_ID>7</SW_TYPE_ID><SW_TYPE_ID>8</SW_TYPE_ID><SW_TYPE_ID>9</SW_TYPE_ID><SW_TYPE_ID>10</SW_TYPE_ID></SW_TYPES><CONFIG_PARAMETER></CONFIG_PARAMETER></CHECK_SIM_RESPONSE>";

            response = Cerberin.checkSim(request);

            return response;
        }

        /// <summary>
        /// Invoca el Cerberus.GetHWID
        /// </summary>
        /// <returns></returns>
        public string GetHWID()
        {
            // This uses the same "0" switch as CheckSim and returns a fixed HWID response.
            if (this.configuration.GetValue("Configuration_EnableWebservices") == "0")
                return "<GET_HWID_RESPONSE><HWID>CZC4501Q8M</HWID><RETURN_CODE>0</RETURN_CODE></GET_HWID_RESPONSE>";

            return Cerberin.getHWID();
        }

        /// <summary>
        /// Invoca el Cerberus.GetSerialNumber
        /// </summary>
        /// <returns></returns>
        public string GetSerial()
        {
            // This uses the same "0" switch as CheckSim and returns a fixed serial-number
            // response.
            if (this.configuration.GetValue("Configuration_EnableWebservices") == "0")
                return "<GET_SERIAL_NUMBER_RESPONSE><SERIAL_NUMBER>smk_dev_tester</SERIAL_NUMBER><HWID>UNITY_EDITOR_HWID</HWID><RETURN_CODE>0</RETURN_CODE></GET_SERIAL_NUMBER_RESPONSE>";

            return Cerberin.getSerialNumber();
        }

        /// <summary>
        /// <para>Comprueba que el código de respuesta</para>
        /// <para>existe dentro de la lista de los códigos de respuesta ok definida allí arriba</para>
        /// </summary>
        /// <param name="errorCode"></param>
        /// <returns></returns>
        public bool isOK(int errorCode)
        {
            // A success code alone is not enough: the result also depends on ACTIVE from the last
            // check-sim response. For example, code 1 with ACTIVE "false" returns false.
            // ReadCheckSimResponse must therefore have run first.
            for (int i = 0; i < okErrorCodes.Length; i++)
            {
                if (okErrorCodes[i] == errorCode)
                    return IsExecutionAllowed();
            }

            return false;
        }

        /// <summary>
        /// <para>Comprueba que el código de respuesta</para>
        /// <para>existe dentro de la lista de los códigos de respuesta ok definida allí arriba</para>
        /// </summary>
        /// <param name="errorCode"></param>
        /// <returns></returns>
        public bool isOKNoActive(int errorCode)
        {
            // This is the same code list as isOK, but without the ACTIVE check.
            for (int i = 0; i < okErrorCodes.Length; i++)
            {
                if (okErrorCodes[i] == errorCode)
                    return true;
            }

            return false;
        }

        /// <summary>
        /// <para>Obtiene un campo del resultado como un string.</para>
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public string GetStrParameter(string key)
        {
            try
            {
                // A missing key is caught and returned as an empty string, so callers cannot tell
                // a missing field from an empty one.
                return CheckSimParameters[key];
            }
            catch (Exception)
            {
                Debug.Log("Cerberus: GetStrParameter failed. Value cannot be found for " + key + ". More info is included below:");
                return string.Empty;
            }
        }

        /// <summary>
        /// <para>Obtiene un campo del resultado y lo parsea como un booleano.</para>
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public bool GetBoolParameter(string key)
        {
            try
            {
                // bool.Parse ignores case and surrounding whitespace. Any other text, such as "1"
                // or "yes", or a missing key, gives false.
                return bool.Parse(CheckSimParameters[key]);
            }
            catch (Exception)
            {
                Debug.Log("Cerberus: GetBoolParameter failed. Value cannot be found for " + key + " or it cannot be parsed. More info is included below:");
                return false;
            }
        }

        /// <summary>
        /// <para>Obtiene un campo del resultado y lo parsea como un entero.</para>
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public int GetIntParameter(string key)
        {
            try
            {
                // A missing key, non-numeric text or a value outside the int range gives -1. For
                // example, "12a" gives -1, which looks the same as a real -1.
                return int.Parse(CheckSimParameters[key]);
            }
            catch (Exception)
            {
                Debug.Log("Cerberus: GetIntParameter failed. Value cannot be found for " + key + " or it cannot be parsed. More info is included below:");
                return -1;
            }
        }

        /// <summary>
        /// <para>Obtiene del resultado se rescata el campo RETURN_MESAGE del nodo CHECKSIM_RESPONSE.</para>
        /// </summary>
        /// <returns></returns>
        public string GetReturnMessagefromCHECKSIM()
        {
            try
            {
                // Unlike the HWID and serial getters, this failure is logged as an SMKException
                // (32, 4) error rather than as a warning.
                return CheckSimParameters["RETURN_MESSAGE"];
            }
            catch (Exception e)
            {
                string message = "Cerberus: GetReturnMessagefromCHECKSIM failed. Value cannot be found for RETURN_MESSAGE.";
                Debug.LogException(new SMKException(32, 4, message + "\n" + e.ToString()));
                Debug.LogError(message);
                return string.Empty;
            }
        }

        /// <summary>
        /// <para>Obtiene del resultado se rescata el campo HWID del nodo HWID.</para>
        /// </summary>
        /// <returns></returns>
        public string GetHWIDfromHWID()
        {
            try
            {
                // This failure is only a warning and returns an empty string.
                return HWIDParameters["HWID"];
            }
            catch (Exception) //Falla cuando HWID... ignorar
            {
                Debug.LogWarning("Cerberus: GetHWIDfromHWID failed. Value cannot be found for HWID.");
                return string.Empty;
            }
        }

        /// <summary>
        /// <para>Obtiene del resultado se rescata el campo RETURN_MESAGE del nodo HWID.</para>
        /// </summary>
        /// <returns></returns>
        public string GetReturnMessagefromHWID()
        {
            try
            {
                return HWIDParameters["RETURN_MESSAGE"];
            }
            catch (Exception) //Falla cuando HWID... ignorar
            {
                Debug.LogWarning("Cerberus: GetReturnMessagefromHWID failed. Value cannot be found for RETURN_MESSAGE.");
                return string.Empty;
            }
        }

        /// <summary>
        /// <para>Obtiene del resultado se rescata el campo SERIAL_NUMBER del nodo SERIAL_NUMBER.</para>
        /// </summary>
        /// <returns></returns>
        public string GetSerialNumberfromSerialNumber()
        {
            try
            {
                return SerialNumberParameters["SERIAL_NUMBER"];
            }
            catch (Exception) //Falla cuando HWID... ignorar
            {
                Debug.LogWarning("Cerberus: GetSerialNumberfromSerialNumber failed. Value cannot be found for SERIAL_NUMBER.");
                return string.Empty;
            }
        }

        /// <summary>
        /// <para>Obtiene del resultado se rescata el campo RETURN_MESAGE del nodo SERIAL_NUMBER.</para>
        /// </summary>
        /// <returns></returns>
        public string GetReturnMessagefromSerialNumber()
        {
            try
            {
                return SerialNumberParameters["RETURN_MESSAGE"];
            }
            catch (Exception) //Falla cuando HWID... ignorar
            {
                Debug.LogWarning("Cerberus: GetReturnMessagefromSerialNumber failed. Value cannot be found for RETURN_MESSAGE.");
                return string.Empty;
            }
        }

        /// <summary>
        /// <para>Invoca al método Dictionary ReadResponse y</para>
        /// <para>recupera el valor del campo RETURN_CODE. Si se produce con la lectura se devuelve FATAL_ERROR</para>
        /// </summary>
        /// <param name="response"></param>
        /// <returns></returns>
        public int ReadCheckSimResponse(string response)
        {
            // This fills CheckSimParameters, which the Get*Parameter getters,
            // GetAuthenticationType, IsExecutionAllowed and isOK all read.
            return ReadResponse("CHECK_SIM_RESPONSE", response, CheckSimParameters);
        }

        /// <summary>
        /// <para>Invoca al método Dictionary ReadResponse y</para>
        /// <para>recupera el valor del campo RETURN_CODE. Si se produce con la lectura se devuelve FATAL_ERROR</para>
        /// </summary>
        /// <param name="response"></param>
        /// <returns></returns>
        public int ReadGetSerialNumberResponse(string response)
        {
            return ReadResponse("GET_SERIAL_NUMBER_RESPONSE", response, SerialNumberParameters);
        }

        /// <summary>
        /// <para>Invoca al método Dictionary ReadResponse y</para>
        /// <para>recupera el valor del campo RETURN_CODE. Si se produce con la lectura se devuelve FATAL_ERROR</para>
        /// </summary>
        /// <param name="response"></param>
        /// <returns></returns>
        public int ReadGetHWIDResponse(string response)
        {
            return ReadResponse("GET_HWID_RESPONSE", response, HWIDParameters);
        }

        /// <summary>
        /// <para>Rellena parameters con los parámetros extraidos de los nodos hijos de nodeName en response. Vacía parameters.</para>
        /// <para>Recupera el valor del campo RETURN_CODE.</para>
        /// </summary>
        /// <param name="nodename"></param>
        /// <param name="response"></param>
        /// <param name="parameters"></param>
        /// <returns></returns>
        private int ReadResponse(string nodename, string response, Dictionary<string, string> parameters)
        {
            // -777 is not in okErrorCodes, so isOK and isOKNoActive are false for it. When
            // RETURN_CODE is absent, -777 is returned without any log.
            int returnCode = -777;

            // LoadXml throws XmlException on malformed text. It is not caught here, so it reaches
            // the caller.
            ReadXML(nodename, response, parameters);

            if (parameters.ContainsKey("RETURN_CODE"))
            {
                try
                {
                    return int.Parse(parameters["RETURN_CODE"]);
                }
                catch
                {
                    returnCode = -777;
                    string message = "Cerberus: ReadResponse failed. RETURN_CODE cannot be found for " + nodename + ".";
                    Debug.LogException(new SMKException(32, 3, message));
                    Debug.LogError(message);
                }
            }

            return returnCode;
        }

        /// <summary>
        /// <para>Lee los nodos hijos de nodename en la estructura XML presente en xmlSource.</para>
        /// <para>Los nombres de nodo y los valores de texto son insertados en parameters.</para>
        /// </summary>
        /// <param name="nodename"></param>
        /// <param name="xmlSource"></param>
        /// <param name="parameters"></param>
        private void ReadXML(string nodename, string xmlSource, Dictionary<string, string> parameters)
        {
            XmlDocument doc = new XmlDocument();
            // With no resolver, LoadXml does not fetch external DTDs or entities referenced by the
            // response.
            doc.XmlResolver = null;

            doc.LoadXml(xmlSource);

            XmlNode node = doc.DocumentElement;

            // A CHECKSIMNET4_RESPONSE root is accepted whatever nodename was asked for, so it can
            // fill any of the three dictionaries. On a mismatch nothing is added, and the
            // dictionary keeps its earlier values.
            if (nodename.Equals(node.Name) || node.Name.Equals("CHECKSIMNET4_RESPONSE"))
            {
                //Find childs of nodeName
                foreach (XmlNode childnode in node.ChildNodes)
                {
                    // Only element children are stored. Their value is InnerXml, so nested content
                    // stays as markup: SW_TYPES is stored as the text of all its SW_TYPE_ID
                    // elements, and escaped characters stay escaped, for example &amp;.
                    if (childnode.NodeType == XmlNodeType.Element)
                    {
                        // If an element name repeats, the last occurrence wins. For example, a
                        // second RETURN_CODE replaces the first.
                        if (!parameters.ContainsKey(childnode.Name)) //Ignore duplicated
                        {
                            parameters.Add(childnode.Name, childnode.InnerXml);
                        }
                        else
                        {
                            Debug.Log("Cerberus: ReadXML failed. PARAMETER -" + childnode.Name + "- already exists with value -" + parameters[childnode.Name] + "- changed to: -" + childnode.InnerXml + "- .");
                            parameters[childnode.Name] = childnode.InnerXml;
                        }

                        //Same with SIM_INFO
                        if (childnode.Name.Equals("SIM_INFO"))
                        {
                            // SIM_INFO's children are also stored at top level, which is why
                            // check-sim SERIAL_NUMBER and HWID can be read as plain keys. Document
                            // order decides which value wins when a name also appears outside
                            // SIM_INFO.
                            foreach (XmlNode childnodein in childnode.ChildNodes)
                            {
                                if (!parameters.ContainsKey(childnodein.Name)) //Ignore duplicated
                                {
                                    parameters.Add(childnodein.Name, childnodein.InnerXml);
                                }
                                else
                                {
                                    Debug.Log("Cerberus: ReadXML failed. PARAMETER -" + childnodein.Name + "- already exists with value -" + parameters[childnode.Name] + "- changed to: -" + childnodein.InnerXml + "- .");
                                    parameters[childnodein.Name] = childnodein.InnerXml;
                                }
                            }
                        }
                    }
                }
            }
            else
            {
                string message = "Cerberus: ReadXML failed. NodeName -" + nodename + "- does not match with root node -" + node.Name + "-.";
                Debug.LogException(new SMKException(32, 1, message));
                Debug.LogError(message);
            }
        }

        public string WriteCheckSimRequest()
        {
            StringBuilder sb = new StringBuilder();

            // A StringBuilder target makes the writer declare encoding utf-16. That declaration is
            // rewritten after Close.
            System.Xml.XmlWriter writer = System.Xml.XmlWriter.Create(sb);

            writer.WriteStartElement("CHECK_SIM_REQUEST");

            int softwareType;

            // The success flag is ignored, so SOFTWARE_TYPE gets whatever value TryGetValue leaves
            // in softwareType.
            configuration.TryGetValue("Product_Id", out softwareType);

            writer.WriteElementString("SOFTWARE_TYPE", softwareType.ToString());
            writer.WriteElementString("TIME_OUT", timeOut.ToString());
            // bool.ToString gives "True" or "False", so it is lowered to "true" or "false".
            writer.WriteElementString("SAVE_LOG", this.saveLog.ToString().ToLowerInvariant());
            writer.WriteElementString("SOFTWARE_VERSION", VersionReader.GetPublicVersion());
            writer.WriteElementString("INTERNAL_VERSION", VersionReader.GetInternalVersion());

            // This always writes a separate closing tag, never a self-closing one.
            writer.WriteFullEndElement(); /*</CHECK_SIM_REQUEST>*/

            // Close flushes the writer, so sb is complete only after this call.
            writer.Close();

            // Encoding.Unicode.WebName is "utf-16", so the declaration ends up reading
            // encoding="utf-8". Replace changes every occurrence in the text, not only the one in
            // the declaration.
            sb.Replace(Encoding.Unicode.WebName, Encoding.UTF8.WebName);

            return sb.ToString();
        }

        /// <summary>
        /// The launcher's check sends the same CHECK_SIM_REQUEST as the simulator's.
        /// </summary>
        public string WriteCheckSimLauncherRequest()
        {
            return WriteCheckSimRequest();
        }

        /// <summary>
        /// <para>Rescata el campo AUTHENTIFICATION_TYPE y métodos relacionados: ContextParamKeys.TYPE_ID_CARD, ContextParamKeys.TYPE_BIOMETRIC, ContextParamKeys.TYPE_BIOMETRIC_AND_ID_CARD</para>
        /// </summary>
        /// <returns></returns>
        public ContextParamKeys.AuthenticationType GetAuthenticationType()
        {
            try
            {
                int intauth = GetIntParameter("AUTHENTICATION_TYPE");

                // Only 0 is mapped to BIOMETRY_AND_ID. Any other value, including the -1 that
                // GetIntParameter returns for a missing or unparseable field, is cast directly to
                // the enum.
                return intauth == 0 ? ContextParamKeys.AuthenticationType.BIOMETRY_AND_ID : (ContextParamKeys.AuthenticationType)intauth;
            }
            catch
            {
                return ContextParamKeys.AuthenticationType.BIOMETRY_AND_ID;
            }
        }

        /// <summary>
        /// <para>Rescata el campo AGXLicense</para>
        /// </summary>
        /// <returns></returns>
        public string GetAGXLicense()
        {
            try
            {
                return GetStrParameter("AGXLicense");
            }
            catch
            {
                return "";
            }
        }

        /// <summary>
        /// <para>Rescata el campo BATCH</para>
        /// </summary>
        /// <returns></returns>
        public bool isBatch()
        {
            try
            {
                // This is true only when BATCH's text is a boolean. Any other text gives false.
                return GetBoolParameter("BATCH");
            }
            catch (SMKException e)
            {
                Debug.LogError(e);
                return false;
            }
        }

        /// <summary>
        /// <para>Rescata el campo ACTIVE. Si es un si indica que se puede eceutar la aplicacion</para>
        /// </summary>
        /// <returns></returns>
        public bool IsExecutionAllowed()
        {
            try
            {
                // ACTIVE being false, missing or unparseable also makes isOK return false.
                return GetBoolParameter("ACTIVE");
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// <para>Rescata el campo UPDATE. Si es un si indica que se puede actualizar la aplicación</para>
        /// </summary>
        /// <returns></returns>
        public bool IsUpdateAllowed()
        {
            try
            {
                return GetBoolParameter("UPDATE");
            }
            catch
            {
                return false;
            }
        }
    }
}
