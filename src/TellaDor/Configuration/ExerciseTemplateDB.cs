/*
 * An in-memory set of exercise templates keyed by Id, loaded from and saved to an XML array whose
 * root element is ExercisesDB. LoadExerciseTemplateFile reads plain XML in the editor or for a TM
 * instance, and otherwise decrypts the file to text first. It then builds the dictionary that the
 * lookup, add and remove methods work on. SaveExerciseTemplateFile writes plain XML through a
 * FileStream.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using UnityEngine;

namespace TellaDor.Configuration
{
    public class ExerciseTemplateDB
    {
        private readonly Dictionary<string, ExerciseTemplate> _exerciseTemplates;

        public ExerciseTemplateDB()
        {
            _exerciseTemplates = new Dictionary<string, ExerciseTemplate>();
        }

        /// <summary>
        /// The caller's dictionary is kept by reference, so later changes made through either side
        /// are seen by both.
        /// </summary>
        public ExerciseTemplateDB(Dictionary<string, ExerciseTemplate> exerciseTemplates)
        {
            _exerciseTemplates = exerciseTemplates;
        }

        public ExerciseTemplate GetTemplate(string id)
        {
            if (_exerciseTemplates.ContainsKey(id))
                return _exerciseTemplates[id];
            return null;
        }

        public ExerciseTemplate GetTemplate()
        {
            // Returns whichever template the dictionary enumerates first, or null when it is
            // empty. Dictionary enumeration order is unspecified, so this is not a stable choice
            // once several templates are present.
            return _exerciseTemplates.Count > 0 ? _exerciseTemplates.Values.ToArray()[0] : null;
        }

        public void AddTemplate(ExerciseTemplate template)
        {
            // A template whose Id is already present is dropped silently, so the first one added
            // wins. A null template or a null Id throws.
            if (_exerciseTemplates.ContainsKey(template.Id))
                return;
            _exerciseTemplates.Add(template.Id, template);
        }

        public bool RemoveTemplate(string id)
        {
            return _exerciseTemplates.Remove(id);
        }

        public bool RemoveTemplate(ExerciseTemplate template)
        {
            return _exerciseTemplates.Remove(template.Id);
        }

        /// <summary>
        /// Carregar um XML file. O ficheiro destino e configurado pelo utilizador
        /// </summary>
        /// <param name="exerciseTemplateFilePath">Caminho do ficheiro de exercícios a carregar</param>
        /// <param name="isTmExercise">Se o ficheiro é usado por uma instancia do TM ou Simulador</param>
        public static ExerciseTemplateDB LoadExerciseTemplateFile(string exerciseTemplateFilePath, bool isTmExercise)
        {
            ExerciseTemplate[] templates;
            if (Application.isEditor || isTmExercise)
            {
                // Load file as plain text
                FileStream fs = new FileStream(exerciseTemplateFilePath, FileMode.Open);
                templates = (ExerciseTemplate[])new XmlSerializer(typeof(ExerciseTemplate[]), new XmlRootAttribute("ExercisesDB")).Deserialize(fs);
                fs.Close();
            }
            else
            {
                // Load file as encrypted
                var readText = Encryption.ReadEncryptedFile_ToString(exerciseTemplateFilePath);
                 
                StringReader stringReader = new StringReader(readText);
                templates = (ExerciseTemplate[])new XmlSerializer(typeof(ExerciseTemplate[]), new XmlRootAttribute("ExercisesDB")).Deserialize(stringReader);
                stringReader.Close();
            }

            // Unlike AddTemplate, Add here throws ArgumentException when the file holds two
            // templates with the same Id, so the whole load fails.
            var dict = new Dictionary<string, ExerciseTemplate>(templates.Length);
            for (var i = 0; i < templates.Length; i++)
            {
                var temp = templates[i];
                dict.Add(temp.Id, templates[i]);
            }

            return new ExerciseTemplateDB(dict);
        }

        public static void SaveExerciseTemplateFile(ExerciseTemplateDB db, string configFilePath)
        {
            // FileMode.Create truncates any existing file, and the saved array follows the
            // dictionary's enumeration order.
            var fs = new FileStream(configFilePath, FileMode.Create);
            var serializer = new XmlSerializer(typeof(ExerciseTemplate[]), new XmlRootAttribute("ExercisesDB"));

            serializer.Serialize(fs, db._exerciseTemplates.Select(obj => obj.Value).ToArray());
            fs.Flush();
            fs.Close();
        }
    }

}
