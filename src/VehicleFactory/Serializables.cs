/*
 * Serializable records that hold an assembly-qualified type name, plus either a field name or a
 * flag for whether the assembly is used.
 */
using UnityEngine;
using VehicleDynamics;

namespace VehicleFactory
{
	[System.Serializable]
	public class VehicleSerializableField
	{
		public string assemblyQualifiedName;		
		public string fieldName;
	}

	//Serializa la info de las interfaces
	[System.Serializable]
	public class InterfacesSerializableField
	{		
		public bool useAssembly;
		public string assemblyQualifiedName;		
	}
	
}
