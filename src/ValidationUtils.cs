using System.Collections.Generic;
using UnityEngine;
using System.Reflection;
using System.Linq;

public class ValidationInfo
{
    public bool isValid;
    public string validationMsg;
    public GameObject gameObject;

    public ValidationInfo(bool isValid, string validationMsg)
    {
        this.isValid = isValid;
        this.validationMsg = validationMsg;
        this.gameObject = null;
    }

    public ValidationInfo(bool isValid, string validationMsg, GameObject gameObject)
    {
        this.isValid = isValid;
        this.validationMsg = validationMsg;
        this.gameObject = gameObject;
    }
}

public static class ValidationUtils
{
    public static void Validate(GameObject instance)
    {
        List<IValidation> validationComponents = instance.GetComponentsInChildren<Component>(true).OfType<IValidation>().ToList();

        foreach (IValidation validation in validationComponents)
        {
            var info = validation.Validate();
            ValidationErrorEditorFeedback(info);
        }
        validationComponents.Clear();
    }

    private static void ValidationErrorEditorFeedback(ValidationInfo info)
    {
#if UNITY_EDITOR
        if(info.isValid)
        {
            return;
        }

        if (info.gameObject.IsNotNull())
        {
            Debug.LogWarning(string.Format("{0}: {1}", info.gameObject.name ,info.validationMsg),info.gameObject);
        }
        else
        {
            Debug.LogWarning(info.validationMsg);
        }
#endif
    }

    public static bool AreThereNullFields(object obj, out string validateMsg)
    {
        validateMsg = string.Empty;
        bool areThereNullFields = false;
        var objType = obj.GetType();
        var allNotNullFields = GetFields(objType);
        foreach (var field in allNotNullFields)
        {
            if (IsNull(field, obj))
            {
                string fieldNameIsNullMsg = string.Format("\t[ {0} ]  in [ {1} ] is null\n", field.Name, objType.Name);
                validateMsg += fieldNameIsNullMsg;
                areThereNullFields = true;
            }
        }

        return areThereNullFields;
    }

    private static List<FieldInfo> GetFields(System.Type type)
    {
        var flags = BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public;
        System.Func<FieldInfo, bool> fieldWithAttributePredicate = (field) =>
        {
            return field.GetCustomAttributes(typeof(NotNullAttribute), true).Any();
        };

        List<FieldInfo> allFields = type.GetFields(flags).ToList();
        return allFields.Where(fieldWithAttributePredicate).ToList();
    }

    private static bool IsNull(FieldInfo fieldInfo, object obj)
    {
        return fieldInfo.GetValue(obj).IsNull();
    }

}
