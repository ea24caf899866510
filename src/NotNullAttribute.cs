/*
 * Marks a field; it carries no data and may appear once per field.
 */
using System;

[AttributeUsage(AttributeTargets.Field, AllowMultiple = false, Inherited=true)]
public class NotNullAttribute : Attribute
{
}
