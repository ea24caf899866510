/*
 * Key/value pair types that map to XML. BaseParam writes key and value as attributes, and Param
 * adds an optional list of values written as repeated "value" child elements. Param's value falls
 * back to the first list element when the attribute is empty.
 */
using System;
using UnityEngine;
using System.Xml.Serialization;

namespace TellaDor.Configuration
{
	public class BaseParam
	{
		[SerializeField] protected string _key;
		[SerializeField] protected string _value;


		public BaseParam()
		{

		}

		public BaseParam(string key, string value)
		{
			this.key = key;
			this.value = value;
		}

		/// <summary>
		/// Virtual so that Param can replace the value getter with its fallback.
		/// </summary>
		[XmlAttribute]
		public virtual string key
		{
			get { return _key; }
			set { this._key = value; }
		}

		[XmlAttribute]
		public virtual string value
		{
			get { return _value; }
			set { this._value = value; }
		}
	}

	[Serializable]
	public class Param : BaseParam
	{
		public enum ParamAccesibleType
		{
			PUBLIC,
			PRIVATE
		}

		[SerializeField] protected string[] _values;
		/// <summary>
		/// Defaults to PRIVATE unless the accessibility constructor sets it.
		/// </summary>
		[SerializeField]
		public ParamAccesibleType ParamAccesible { get; set; } = ParamAccesibleType.PRIVATE;

		public Param()
		{

		}

		public Param(string key, string value) : base(key, value)
		{
		
		}
		
		/// <summary>
		/// Leaves _value unset, so value reads back values[0].
		/// </summary>
		public Param(string key, string[] values)
		{
			this.key = key;
			this.values = values;
		}
		
		public Param(string key, string value, string[] values) : base(key, value)
		{
			this.values = values;
		}

		public Param(string key, string value, ParamAccesibleType paramAccesibleType)
			: base(key, value)
		{
			ParamAccesible = paramAccesibleType;
		}

		[XmlAttribute]
		public override string value
		{
			// With no value attribute and values ["A","B"], value returns "A". With neither, it
			// returns null.
			get
			{
				if (!string.IsNullOrEmpty(_value))
				{
					return _value;
				}

				if (values != null && values.Length > 0)
				{
					return values[0];
				}

				return null;
			}
			set { this._value = value; }
		}

		[XmlElement("value")]
		public string[] values
		{
			get { return _values; }
			set { this._values = value; }
		}
	}
}
