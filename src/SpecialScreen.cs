/*
 * Base for special screens; parameters are ignored unless overridden.
 */
using UnityEngine;

public abstract class SpecialScreen : MonoBehaviour
{
    public virtual void SetParams(params object[] optionals)
    {
    }
}
