/*
 * Reads and writes an XML product document whose bindings array lists Zenject bindings; each entry
 * registers one type as a single instance in a DiContainer when its Bind is called. Load
 * deserializes the file, creating each entry as the binding subclass named by its element, so the
 * overriding Bind of that runtime type decides the binding. A binding can be a plain type, an
 * interface mapped to a type, or either of these taken from a component on a prefab. Type names
 * come from the implementationType and interfaceType attributes and are turned into types with
 * Type.GetType.
 */
using System;
using UnityEngine;
using System.IO;
using System.Xml.Serialization;
using TellaDor.Services;
using TellaDor.Exceptions;
using Zenject;

namespace TellaDor.Configuration
{
	//=================================================================================================================================
	//USE OF XML PERSISTENT STORAGE
	//=================================================================================================================================


	[XmlRoot("product")]
	public class ProductConfiguration
	{
		/// <summary>
		/// Each concrete binding type needs its own XmlArrayItem so the serializer can write and
		/// read the array; its type is the bindings' base class, as the serializer takes no
		/// interface.
		/// </summary>
		[XmlArrayItem(Type = typeof(ToSingleBindingDefinition))]
		[XmlArrayItem(Type = typeof(ToSinglePrefabBindingDefinition))]
		[XmlArrayItem(Type = typeof(InterfaceToSingleBindingDefinition))]
		[XmlArrayItem(Type = typeof(InterfaceToSinglePrefabBindingDefinition))]
		public ToSingleBindingDefinition[]	bindings;
		
		/// <summary>
		/// Deserializes the whole document from an open file stream; each bindings element name,
		/// which defaults to its class name, selects the subclass created for that entry.
		/// </summary>
		public static ProductConfiguration Load(string path)
		{
			var  _stream = new FileStream (path, FileMode.Open);
			XmlSerializer _serializer = new XmlSerializer(typeof(ProductConfiguration));
			ProductConfiguration _result = (ProductConfiguration) _serializer.Deserialize (_stream);
			_stream.Close ();
			
			return _result;
		}
		
		/// <summary>
		/// The StreamWriter creates or overwrites the file at path; Flush and then Close write out
		/// the buffered text before returning.
		/// </summary>
		public static void Save (string path, ProductConfiguration product)
		{
			XmlSerializer _serializer = new XmlSerializer(typeof(ProductConfiguration));
			TextWriter _conf = new StreamWriter(path);
			_serializer.Serialize(_conf, product);
			
			_conf.Flush();
			_conf.Close();
		}
	}
	
	/// <summary>
	/// Base binding: implementationType holds a type name that Type.GetType must be able to
	/// resolve, and identifier optionally names the binding.
	/// </summary>
	public class ToSingleBindingDefinition : IBindingDefinition
	{
		[XmlAttribute]
		public string	identifier;
		[XmlAttribute]
		public string	implementationType;
		[XmlAttribute]
		public bool     resolve;
		
		public virtual void Bind (DiContainer container)
		{
			// An empty or missing identifier binds the type with no id; any other identifier adds
			// WithId, so the instance is injected only where that id is requested.
			if (string.IsNullOrEmpty(this.identifier))
			{
				container
					.Bind(Type.GetType(this.implementationType))
					.AsSingle();
			}
			else
			{
				container
					.Bind(Type.GetType(this.implementationType))
					.WithId(this.identifier)
					.AsSingle();
			}
		}

	}

	public class ToSinglePrefabBindingDefinition : ToSingleBindingDefinition
	{
		/// <summary>
		/// Resource path of the prefab the bound component is taken from.
		/// </summary>
		[XmlAttribute]
		public string prefab;

		/// <summary>
		/// These Bind methods override the base one, so the runtime type decides which one runs.
		/// </summary>
		public override void Bind (DiContainer container)
		{
			// FromComponentInNewPrefabResource instantiates the prefab from resources and takes
			// its component of the bound type; AsSingle keeps that to one instance.
			Type _implType = Type.GetType(this.implementationType);

			if (string.IsNullOrEmpty (this.identifier)) {
				container
					.Bind (_implType)
					.FromComponentInNewPrefabResource (prefab)
					.AsSingle ();
			} else {
				container
					.Bind (_implType)
					.WithId(this.identifier)
					.FromComponentInNewPrefabResource (prefab)
					.AsSingle ();
			}
		}
	}

	public class InterfaceToSingleBindingDefinition : ToSingleBindingDefinition
	{
		[XmlAttribute]
		public string interfaceType;
		
		public override void Bind (DiContainer container)
		{
			// The interface type is bound to the resolved implementation type.
			Type _infType = Type.GetType(this.interfaceType);
            Type _instanceType = Type.GetType(this.implementationType);

            if (string.IsNullOrEmpty (this.identifier)) {
                container
                    .Bind(_infType)
                    .To(_instanceType)
					.AsSingle();
			} else {
				container
					.Bind(_infType)
					.WithId(this.identifier)
					.To(_instanceType)
					.AsSingle();
			}
		}
	}

	/// <summary>
	/// Inherits prefab from the prefab binding and adds the interface the component is exposed
	/// through.
	/// </summary>
	public class InterfaceToSinglePrefabBindingDefinition : ToSinglePrefabBindingDefinition
	{
		[XmlAttribute]
		public string interfaceType;
		
		public override void Bind (DiContainer container)
		{
			Type _infType = Type.GetType(this.interfaceType);
            Type _instanceType = Type.GetType(this.implementationType);

            // Here the identifier is required: an empty one throws SMKException with code 0 and
            // EXTERNAL_ERROR before anything is bound.
            if (string.IsNullOrEmpty (this.identifier))
				throw new SMKException(0, SMKDefinitions.ErrorType.EXTERNAL_ERROR, "Identifier for InterfaceToSinglePrefabBindingDefinition cannot be null");

            // AsSingle is applied here, as in the other prefab binding.
            container
                    .Bind(_infType)
                    .WithId(this.identifier)
                    .To(_instanceType)
                    .FromComponentInNewPrefabResource(prefab)
                    .AsSingle();
		}
	}
}
