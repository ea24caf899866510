/*
 * Reads and advances the cursor of a fake transactions file. The file's root transactions element
 * carries an index attribute and holds transaction elements, each tagged with its own index. The
 * caller reads the cursor, adds one, takes that transaction's inner XML and writes the new cursor
 * back. When nothing matches, the caller falls back to index 0, so a file with indexes 0 to 2 and
 * cursor 2 serves transaction 0 next.
 */
using System.Xml;

public class WSFakeReader
{
    private const string TRANSACTIONS_QUERY = "/transactions";
    private const string TRANSACTION_QUERY = "/transactions/transaction";

    private const string INDEX_ATTRIBUTE_NAME = "index";

    /// <summary>
    /// Reads the transaction index.
    /// </summary>
    /// <returns>The transaction index.</returns>
    /// <param name="xmlDocument">Xml document.</param>
    public static int ReadTransactionIndex(XmlDocument xmlDocument)
    {
        XmlNodeList xmlNodeList = xmlDocument.SelectNodes(TRANSACTIONS_QUERY);
        foreach (XmlNode xmlNode in xmlNodeList)
        {
            if (xmlNode.Attributes[INDEX_ATTRIBUTE_NAME] != null)
            {
                // Only the first transactions node with the attribute counts; a non-numeric value
                // makes int.Parse throw FormatException.
                return int.Parse(xmlNode.Attributes[INDEX_ATTRIBUTE_NAME].Value);
            }
        }
        // A missing attribute reads as 0, so the caller's first lookup goes to transaction 1.
        return 0;
    }
    public static void WriteTransactionIndex(ref XmlDocument xmlDocument, int index)
    {
        XmlNodeList xmlNodeList = xmlDocument.SelectNodes(TRANSACTIONS_QUERY);
        foreach (XmlNode xmlNode in xmlNodeList)
        {
            if (xmlNode.Attributes[INDEX_ATTRIBUTE_NAME] != null)
            {
                // Only an existing attribute is updated; none is created when it is absent.
                xmlNode.Attributes[INDEX_ATTRIBUTE_NAME].Value = index.ToString();
                break;
            }
        }
    }
    /// <summary>
    /// Reads the web service response.
    /// </summary>
    /// <returns>The web service response.</returns>
    public static string ReadTransactionOfIndex(XmlDocument xmlDocument, int index)
    {
        string transactionQuery = TRANSACTION_QUERY + "[@" + INDEX_ATTRIBUTE_NAME + "='" + index + "']";
        
        XmlNodeList xmlNodeList = xmlDocument.SelectNodes(transactionQuery);
        foreach (XmlNode xmlNode in xmlNodeList)
        {
            // Returns the first match's inner XML, so any later transaction with the same index is
            // never read.
            return xmlNode.InnerXml;
        }
        return string.Empty;
    }
}
