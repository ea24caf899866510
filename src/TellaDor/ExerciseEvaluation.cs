/*
 * Data classes that XmlSerializer reads and writes to describe how an exercise's result is set up
 * and judged. ExerciseResultConfiguration is the root, a Unity ScriptableObject holding a score
 * range, a replay file path, telemetry and other sub-configurations, an evaluation-criteria id,
 * the exit cause, event ids and the possible evaluations. Each evaluation is a subclass of
 * ExerciseEvaluation that carries only a float mark, and the subclass itself records the outcome.
 * Every type pairs private fields with public properties, whose Xml attributes decide whether a
 * value becomes an XML attribute or a child element.
 */
using UnityEngine;
using System.Xml.Serialization;

namespace TellaDor
{
	/// <summary>
	/// Abstract, so only NotEvaluated, Passed or Failed objects exist; the concrete type carries
	/// the outcome and m_mark carries the number.
	/// </summary>
	public abstract class ExerciseEvaluation
	{

		protected float m_mark;


		/// <summary>
		/// The parameterless constructors in this file let XmlSerializer create instances while
		/// reading; the mark stays 0 until the mark attribute is read.
		/// </summary>
		public ExerciseEvaluation(){}

		public ExerciseEvaluation(float mark)
		{
			this.m_mark = mark;
		}

		/// <summary>
		/// Written as an attribute, so an entry in the possibilities array looks like &lt;Passed
		/// mark="7.5" /&gt;.
		/// </summary>
		[XmlAttribute]
		public float mark
		{
			get
			{
				return this.m_mark;
			}
			set
			{
				this.m_mark = value;
			}
		}

	}

	/// <summary>
	/// Has no mark constructor, so its mark is 0 unless set through the property or read from XML.
	/// </summary>
	public class NotEvaluated : ExerciseEvaluation
	{

		public NotEvaluated()	{}

	}

	public class Passed : ExerciseEvaluation
	{

		public Passed(){}

		public Passed(float mark): base(mark)
		{
		}

	}

	public class Failed : ExerciseEvaluation
	{
		public Failed(){}

		public Failed(float mark): base(mark)
		{
		}


	}

	public class ExerciseEvaluationCriteriaConfig
	{

		private string m_evaluationCriteriaid;

		public ExerciseEvaluationCriteriaConfig(){}

		public ExerciseEvaluationCriteriaConfig(string evaluationCriteriaId)
		{
			this.m_evaluationCriteriaid=evaluationCriteriaId;
		}

		[XmlAttribute]
		public string evaluationCriteriaId
		{
			get
			{
				return this.m_evaluationCriteriaid;
			}
			set
			{
				this.m_evaluationCriteriaid = value;
			}
		}

	}

	public class ExerciseReplayConfiguration
	{

		private string m_replayfilepath;

		public ExerciseReplayConfiguration(){}

		public ExerciseReplayConfiguration(string replayfilepath)
		{
			this.m_replayfilepath=replayfilepath;
		}

		[XmlAttribute]
		public string replayfilepath
		{
			get
			{
				return this.m_replayfilepath;
			}
			set
			{
				this.m_replayfilepath = value;
			}
		}

	}


	/// <summary>
	/// ScriptableObject subclass; the full constructor fills every field except the exit cause,
	/// which is set only through ExerciseExitCause.
	/// </summary>
	public class ExerciseResultConfiguration : ScriptableObject
	{

		private bool m_showresultpanel;
		private ExerciseScoreConfiguration m_score;
		private ExerciseReplayConfiguration m_replay;
		private ExerciseTelemetryConfiguration m_telemetry;
        private ExerciseSuperMarioConfiguration m_supermario;
		private ExerciseEvaluationCriteriaConfig m_evaluationcriteria;
        private TellaDor.PlayMaker.Actions.ExecutionExitCause _exitCause;
		private string[] m_eventsid;
		private ExerciseEvaluation[] m_exerciseevaluationposibilities;

		public ExerciseResultConfiguration(){}

		public ExerciseResultConfiguration(bool showresultpanel,
                                           ExerciseScoreConfiguration score, 
                                           ExerciseReplayConfiguration replay, 
                                           ExerciseTelemetryConfiguration telemetry,
                                           ExerciseEvaluation[] exerciseevaluationposibilities,
                                           ExerciseSuperMarioConfiguration supermario,
                                           ExerciseEvaluationCriteriaConfig evaluationcriteria,
                                           string[] eventsid)
                                           
		{

			this.m_showresultpanel = showresultpanel;
			this.m_score = score;
			this.m_replay = replay;
			this.m_telemetry = telemetry;
			this.m_exerciseevaluationposibilities = exerciseevaluationposibilities;
			this.m_supermario = supermario;
			this.m_evaluationcriteria = evaluationcriteria;
			this.m_eventsid = eventsid;

		}

		/// <summary>
		/// Attribute on the root element; if the attribute is absent the flag stays false.
		/// </summary>
		[XmlAttribute]
		public bool showresultpanel
		{
			get
			{
				return this.m_showresultpanel;
			}
			set
			{
				this.m_showresultpanel=value;
			}
		}

		[XmlElement]
		public ExerciseScoreConfiguration score
		{
			get
			{
				return this.m_score;
			}
			set
			{
				this.m_score=value;
			}
		}

		[XmlElement]
		public ExerciseReplayConfiguration replay
		{
			get
			{
				return this.m_replay;
			}
			set
			{
				this.m_replay = value;
			}
		}

		[XmlElement]
		public ExerciseTelemetryConfiguration telemetry
		{
			get
			{
				return this.m_telemetry;
			}
			set
			{
				this.m_telemetry = value;
			}
		}


		[XmlElement]
		public ExerciseSuperMarioConfiguration supermario
		{
			get
			{
				return this.m_supermario;
			}
			set
			{
				this.m_supermario = value;
			}
		}


		[XmlElement]
		public ExerciseEvaluationCriteriaConfig evaluationcriteria
		{
			get
			{
				return this.m_evaluationcriteria;
			}
			set
			{
				this.m_evaluationcriteria = value;
			}
		}


        [XmlElement]
        public TellaDor.PlayMaker.Actions.ExecutionExitCause ExerciseExitCause
        {
            get { return _exitCause; }
            set { _exitCause = value;  }
        }



        /// <summary>
        /// XmlElement on an array writes each id as its own &lt;eventsid&gt; element directly under
        /// the root, with no wrapping array element.
        /// </summary>
        [XmlElement]
        public string[] eventsid
		{
			get
			{
				return this.m_eventsid;
			}
			set
			{
				this.m_eventsid = value;
			}
		}


		/// <summary>
		/// The XmlArrayItem list names the types that may appear in the array; each item is written
		/// with its type name as element name, e.g. &lt;Failed mark="3" /&gt;, and read back as
		/// that subclass, so a new outcome subclass has to be listed here to round-trip.
		/// </summary>
		[XmlArrayItem(typeof(NotEvaluated)),XmlArrayItem(typeof(Failed)),XmlArrayItem(typeof(Passed)),XmlArrayItem(typeof(ExerciseEvaluation))]
		public ExerciseEvaluation[] exerciseevaluationposibilities
		{
			get
			{
				return this.m_exerciseevaluationposibilities;
			}
			set
			{
				this.m_exerciseevaluationposibilities = value;
			}
		}

	}

	/// <summary>
	/// All three values are attributes of the &lt;score&gt; element, e.g. &lt;score minpoints="0"
	/// maxpoints="100" showscorepanel="true" /&gt;.
	/// </summary>
	public class ExerciseScoreConfiguration
	{

		private int m_minpoints;
		private int m_maxpoints;
		private bool m_showscorepanel;

		public ExerciseScoreConfiguration(){}

		public ExerciseScoreConfiguration(int minpoints,int maxpoints,bool showscorepanel)
		{
			this.m_minpoints=minpoints;
			this.m_maxpoints=maxpoints;
			this.m_showscorepanel=showscorepanel;

		}

		[XmlAttribute]
		public int minpoints
		{
			get
			{
				return this.m_minpoints;
			}
			set
			{
				this.m_minpoints=value;
			}
		}

		[XmlAttribute]
		public int maxpoints
		{
			get
			{
				return this.m_maxpoints;
			}
			set
			{
				this.m_maxpoints=value;
			}
		}

		[XmlAttribute]
		public bool showscorepanel
		{
			get
			{
				return this.m_showscorepanel;
			}
			set
			{
				this.m_showscorepanel=value;
			}
		}
	}
}
