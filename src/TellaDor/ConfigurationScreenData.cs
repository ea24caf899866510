/*
 * ScriptableObject holding a screen title and an exercise configuration; XmlSerializer writes the
 * title as the XML attribute "title".
 */
using System;
using TellaDor;
using System.Xml.Serialization;
using UnityEngine;

namespace TellaDor
{
  public class ConfigurationScreenData : ScriptableObject
  {
    private IExerciseConfiguration _ExerciseConfiguration;

    [XmlAttribute("title")]
    public string Title { get; set; }

    public IExerciseConfiguration ExerciseConfiguration
    {
      get { return _ExerciseConfiguration; }
      set { _ExerciseConfiguration = value; }
    }

    public ConfigurationScreenData()
    {
    }
    
    public ConfigurationScreenData(IExerciseConfiguration exerciseConfiguration) : this("configuration_title", exerciseConfiguration)
    {
    }

    /// <summary>
    /// A null configuration throws NullReferenceException; the one-argument constructor passes a
    /// fixed title key, so it throws the same way.
    /// </summary>
    public ConfigurationScreenData(string title, IExerciseConfiguration exerciseConfiguration)
    {
      Title = title;
      if (exerciseConfiguration != null)
      {
        _ExerciseConfiguration = exerciseConfiguration;
      }
      else
      {
        throw new NullReferenceException("Initializing Teaching Plan Screen Data with null parameters");
      }
    }
  }
}
