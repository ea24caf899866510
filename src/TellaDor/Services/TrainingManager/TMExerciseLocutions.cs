using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using TrainingManager;

namespace TellaDor.Services.TrainingManager
{
    /// <summary>
    /// The texts of one exercise (its .loc file, root element TMExerciseLocutions), each a
    /// locution item keyed by its alias.
    /// </summary>
    [Serializable]
    [XmlRoot("TMExerciseLocutions")]
    public class TMExerciseLocutions : IDisposable
    {
        [XmlArray("locutions"), XmlArrayItem("locution", typeof(TMText))]
        public List<TMText> Locutions { get; set; } = new List<TMText>();

        /// <summary>
        /// Starts an empty set; Dispose then Init is how the editor clears it for a new exercise.
        /// </summary>
        public void Init()
        {
            Locutions = new List<TMText>();
        }

        public void Dispose()
        {
            Locutions.Clear();
        }

        /// <summary>
        /// The first locution with the alias, or null.
        /// </summary>
        public TMText GetLocution(string alias)
        {
            return Locutions.FirstOrDefault(locution => locution.Alias == alias);
        }

        public void AddLocution(TMText locution)
        {
            Locutions.Add(locution);
        }

        /// <summary>
        /// Copies text and lock state onto the locution with the same alias; an unknown alias does
        /// nothing.
        /// </summary>
        public void ModifyLocution(TMText locution)
        {
            TMText existing = GetLocution(locution.Alias);
            if (existing == null)
            {
                return;
            }
            existing.Text = locution.Text;
            existing.Locked = locution.Locked;
        }

        public void RemoveLocution(string alias)
        {
            Locutions.RemoveAll(locution => locution.Alias == alias);
        }

        /// <summary>
        /// Alias to text, for the localization service; a repeated alias keeps the last text.
        /// </summary>
        public Dictionary<string, string> GetLocutionsDictionary()
        {
            Dictionary<string, string> dictionary = new Dictionary<string, string>();
            foreach (TMText locution in Locutions)
            {
                if (!string.IsNullOrEmpty(locution.Alias))
                {
                    dictionary[locution.Alias] = locution.Text;
                }
            }
            return dictionary;
        }

        /// <summary>
        /// Writes the set as plain XML, replacing the file.
        /// </summary>
        public static void SaveFile(TMExerciseLocutions locutions, string path)
        {
            XmlSerializer serializer = new XmlSerializer(typeof(TMExerciseLocutions), new XmlRootAttribute { ElementName = "TMExerciseLocutions" });
            using (FileStream fs = new FileStream(path, FileMode.Create))
            {
                serializer.Serialize(fs, locutions);
            }
        }
    }
}
