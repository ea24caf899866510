/*
 * Static reflection helpers that read and write non-public instance fields, collect field values
 * or FieldInfo entries of a given type, and look up and invoke non-public methods. Others find
 * fields that carry an attribute and list concrete subclasses. The helpers keep no shared state.
 * Member lookups use the runtime type of the object passed in. The type filters differ: some
 * require the field type to equal T exactly, while others accept any field type assignable to T.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

public class ReflectionUtils
{
     public static T GetPrivateField<T>(string fieldName, object fromObj, bool showWarning = false)
     {
          T fieldValue;

          try
          {
               BindingFlags flags = BindingFlags.Instance | BindingFlags.NonPublic;

               var fromObjName = fromObj.GetType().Name;

               if (showWarning)
               {
                    Debug.LogWarning($"Getting private field: {fieldName} from: {fromObjName}");
               }

               // Only non-public instance fields match these flags. A missing field makes GetField
               // return null, and that NullReferenceException, like one from a null fromObj,
               // silently yields default(T). A field of another type throws InvalidCastException,
               // which is logged before default(T) is returned.
               fieldValue = (T)fromObj.GetType().GetField(fieldName, flags).GetValue(fromObj);
          }
          catch (NullReferenceException)
          {
               // no message for the developer
               fieldValue = default(T);
          }
          catch (InvalidCastException nfe)
          {
               Debug.LogError(nfe);
               fieldValue = default(T);
          }

          return fieldValue;
     }

     public static bool SetPrivateField<T>(string fieldName, object fromObj, 
          T value, bool showWarning = false)
     {
          try
          {
               BindingFlags flags = BindingFlags.Instance | BindingFlags.NonPublic;

               var fromObjName = fromObj.GetType().Name;

               if (showWarning)
               {
                    Debug.LogWarning($"Setting private field: {fieldName} " +
                                     $"from: {fromObjName} to: {value}");
               }

               // Any failure, such as a missing field or a value the field's type cannot hold, is
               // logged and reported as false rather than thrown.
               fromObj.GetType().GetField(fieldName, flags).SetValue(fromObj, value);

               return true;
          }
          catch (Exception e)
          {
               Debug.LogError(e);
               return false;
          }
     }

     public static List<T> GetAllPublicStaticFieldsInType<T>()
     {
          // GetFields() with no flags returns public instance and static fields. FieldIsOfType
          // keeps only static ones whose type is exactly T, which is why GetValue(null) works.
          return typeof(T).
               GetFields().
               Where(field => FieldIsOfType<T>(field)).
               Select(field => (T)field.GetValue(null)).ToList();
     }

     public static List<T> GetAllFields<T>(object fromObj)
     {
          // With these flags, private fields declared on base classes are not returned.
          const BindingFlags g_FIELDFLAGS = 
               BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.FlattenHierarchy;

          var type = typeof(T);

          return fromObj.GetType().
               GetFields(g_FIELDFLAGS).
               Where(field => type.IsAssignableFrom(field.FieldType)).
               Select(field => field.GetValue(fromObj)).Cast<T>().ToList();
     }

     public static FieldInfo GetFieldInfo<T>(object fromObject, object obj)
     {
          const BindingFlags g_FIELDFLAGS =
               BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.FlattenHierarchy;

          var type = typeof(T);

          return fromObject.GetType().
               GetFields(g_FIELDFLAGS).
               Where(field => type.IsAssignableFrom(field.FieldType)).
               FirstOrDefault(field => field.GetValue(fromObject) == obj);
     }

     public static IEnumerable<FieldInfo> GetAllFieldInfos<T>(object fromObj)
     {
          const BindingFlags g_FIELDFLAGS =
               BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public;

          var type = typeof(T);

          return fromObj.GetType().
               GetFields(g_FIELDFLAGS).
               Where(field => type.IsAssignableFrom(field.FieldType));
     }

     public static List<T> GetAllStaticFields<T>(Type fromType)
     {
          const BindingFlags g_FIELDFLAGS = BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;

          return fromType.GetFields(g_FIELDFLAGS).Where(field => field.FieldType == typeof(T)).Select(field => field.GetValue(null)).Cast<T>().ToList();
     }

     private static bool FieldIsOfType<T>(FieldInfo field)
     {
          return field.FieldType == typeof(T) && field.IsPublic && field.IsStatic;
     }

     /// <summary>
     /// Obtiene una función privada de un objeto
     /// </summary>
     /// <param name="fromObj">El objeto del cual obtener la función</param>
     /// <param name="methodName">Nombre de la función a invocar</param>
     /// <returns>La función MethodInfo</returns>
     public static MethodInfo GetPrivateMethod(object fromObj, string methodName)
     {
          const BindingFlags g_METHODFLAGS = BindingFlags.Instance | BindingFlags.NonPublic;

          // Returns null when no matching method exists and throws AmbiguousMatchException when
          // the name is overloaded, a case the overload that takes parameter types resolves.
          return fromObj.GetType().GetMethod(methodName, g_METHODFLAGS);
     }

     public static MethodInfo GetPrivateMethod(object fromObj, string methodName, Type[] types)
     {
          const BindingFlags g_METHODFLAGS = BindingFlags.Instance | BindingFlags.NonPublic;

          return fromObj.GetType().GetMethod(methodName, g_METHODFLAGS, null, types, new ParameterModifier[0]);
     }

     public static T InvokePrivateMethod<T>(object fromObject, string methodName, object[] parameters)
     {
          // A missing method fails here with NullReferenceException; a void method returns null,
          // which casts only to a reference type or a nullable T.
          return (T)GetPrivateMethod(fromObject, methodName).Invoke(fromObject, parameters);
     }

     public static List<FieldInfo> GetFieldsWithAttribute<T>(Type type) where T : Attribute
     {
          var ret = new List<FieldInfo>();
          var fields = type.GetFields();
          foreach (var field in fields)
          {
               // A field is added once per matching attribute, so a field carrying T twice appears
               // twice; GetFields() limits the search to public fields.
               var attrs = field.GetCustomAttributes(true);
               foreach (var attr in attrs)
               {
                    if (attr is T)
                    {
                         ret.Add(field);
                    }
               }
          }

          return ret;
     }

     public static List<Type> GetSubTypesOfType(Type type)
     {
          // Only the assembly that declares type is searched, so subclasses defined in other
          // assemblies are not listed.
          return Assembly.GetAssembly(type).GetTypes().Where(myType => myType.IsClass && !myType.IsAbstract && myType.IsSubclassOf(type)).ToList();
     }

     public static List<FieldInfo> GetAllFields(Type t)
     {
          const BindingFlags flags = BindingFlags.Instance |
                                     BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.FlattenHierarchy;

          return t.GetFields(flags).ToList(); // Obtenemos todos los fields, incluidos NO PUBLIC
     }
}
