/*
 * A pair of settings, a star count and a show flag, that XmlSerializer writes and reads as
 * attributes of one element.
 */
using System;
using DG.Tweening;
using TellaDor.Services;
using TellaDor.SimulatorModes;
using UnityEngine;
using Zenject;
using Object = UnityEngine.Object;

namespace TellaDor
{
    public class ExerciseSuperMarioConfiguration
    {
        private int m_starsnumber ;
        private bool m_showsupermario ;
        /// <summary>
        /// XmlSerializer needs this public parameterless constructor to build the object before it
        /// fills in the attributes.
        /// </summary>
        public ExerciseSuperMarioConfiguration() { }
        /// <summary>
        /// The second parameter has the same name as the field, so the this. qualifier is what
        /// makes the assignment reach the field.
        /// </summary>
        public ExerciseSuperMarioConfiguration(int starsnumber,                                              
                                              bool m_showsupermario)
        {
            this.m_starsnumber = starsnumber;
            this.m_showsupermario = m_showsupermario;
        }

    

        [System.Xml.Serialization.XmlAttribute]
        public int starsnumber { get { return m_starsnumber; } set { m_starsnumber = value; } }      

        [System.Xml.Serialization.XmlAttribute]
        public bool showsupermario { get { return m_showsupermario; } set { m_showsupermario = value; } }
  
    }
}
