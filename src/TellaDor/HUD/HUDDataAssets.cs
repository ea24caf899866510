/*
 * Serializable descriptions behind HUD buttons: ButtonInfo holds sprite names looked up in a named
 * atlas plus virtual Info and ExtendedInfo texts, and each subclass maps those two to its own
 * fields, so a consumer can read any of them through ButtonInfo.
 */
using System;
using TellaDor.Services;
using UnityEngine;

namespace TellaDor.HUD
{
    [Serializable]
    public class ButtonInfo
    {
        public string Atlas;
        public string Icon;
        public string MiniIcon;
        public string HeadBackground;
        public string TitleSeparator;
        public string FootBackground;

        public virtual string Info { get; set; }
        public virtual string ExtendedInfo { get; set; }
    }

    [Serializable]
    public class ButtonDescriptionInfo : ButtonInfo
    {
        public string Title;
        public string Description;
        /// <summary>
        /// Only the getter is overridden, so assigning Info on this type writes the base backing
        /// field, which this getter ignores.
        /// </summary>
        public override string Info { get { return Title; } }
        public override string ExtendedInfo { get { return Description; } }
    }

    [Serializable]
    public class CourseInfo : ButtonInfo
    {
        public UnityEngine.UI.Text Name;
        [HideInInspector] public string ID;
        [HideInInspector] public string Description;
        [HideInInspector] public Exercises.Exercise[] Exercises;
        /// <summary>
        /// Reads the Text component's current text, so Name must be assigned before Info is read.
        /// </summary>
        public override string Info { get { return Name.text; } }
        public override string ExtendedInfo { get { return Description; } }
    }

    [Serializable]
    public class ExerciseInfo : ButtonInfo
    {
        public String ID;
        public UnityEngine.UI.Text Name;
        public string Description;
        public UnityEngine.UI.Image Type;
        public UnityEngine.UI.Image NoPassedCalification;
        public UnityEngine.UI.Image PassedCalification;
        public override string Info { get { return Name.text; } }
        public override string ExtendedInfo { get { return Description; } }
    }
}
