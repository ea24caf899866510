/*
 * Alias and text of one spoken message, stored in XML as alias and text attributes; empty text is
 * later filled from localization by alias.
 */
using System.Xml.Serialization;

namespace TellaDor.Services.Locutions
{
    [System.Serializable]
    public class Locution
    {
        [XmlAttribute("alias")]
        public string Alias { get; set; }

        [XmlAttribute("text")]
        public string Text { get; set; }

        public Locution(string alias, string text)
        {
            Alias = alias;
            Text = text;
        }
    }
}
