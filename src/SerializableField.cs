/*
 * Names a type by its assembly-qualified name, together with one field name.
 */
using System;

[Serializable]
public class SerializableField
{
    public string assemblyQualifiedName;
    public string fieldName;
}
