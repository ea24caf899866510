/*
 * Inspector attribute that stores one variable name as a string.
 */
using UnityEngine;

public class ElementTitleAttribute : PropertyAttribute
{
    public string Varname;

    public ElementTitleAttribute(string ElementTitleVar)
    {
        Varname = ElementTitleVar;
    }
}
