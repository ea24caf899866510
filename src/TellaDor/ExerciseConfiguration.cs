/*
 * Links an exercise configuration to a template. Title and Description fall back to the template's
 * values whenever this object's own value is null or empty, and every other member comes from the
 * base class. The template object is kept out of XML, while ExerciseTemplateId, a plain string, is
 * serialized like the other public properties.
 */
using System;
using System.Xml.Serialization;
using TellaDor.Configuration;
using UnityEngine;
using Zenject;
using TrainingManager;

namespace TellaDor {
    using System;
    using System.Xml.Serialization;
    using TellaDor.Configuration;
    using TrainingManager;
    using UnityEngine;

    [Serializable]
    public class ExerciseConfiguration : BaseExerciseConfiguration, IExerciseConfiguration {
        [SerializeField]
        protected IExerciseTemplate _exerciseTemplate;

        /// <summary>
        /// Used by Zenject injection; this leaves the template null, so a template must be set
        /// before Title or Description can fall back to it.
        /// </summary>
        [Inject]
        public ExerciseConfiguration () {

        }

        public ExerciseConfiguration (IExerciseTemplate exerciseTemplate) {

            _exerciseTemplate = exerciseTemplate;
        }

        /// <summary>
        /// Excluded from XML; XmlSerializer cannot write an interface-typed member.
        /// </summary>
        [XmlIgnore]
        public IExerciseTemplate ExerciseTemplate { 
            get { 
                return _exerciseTemplate;
            }
            set {
                _exerciseTemplate = value;

            }

        }



        #region override base class
        /// <summary>
        /// An explicitly set title wins. An empty string counts as unset, so assigning "" brings
        /// back the template's title.
        /// </summary>
        public override string Title { 

            get { 
                if (string.IsNullOrEmpty (base.Title))
                    return _exerciseTemplate.Title;
                else
                    return base.Title;
            }
            set {
                base.Title = value;
            }
        }

        public override string Description {
            get { 
                if (string.IsNullOrEmpty (base.Description)) {
                    return _exerciseTemplate.Description;
                } else {
                    return base.Description;
                }
            }
            set {
                base.Description = value;
            }
        }
        #endregion

        public string ExerciseTemplateId {
            get;
            set;
        }
    }
}
