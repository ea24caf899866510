/*
 * Empty PropertyAttribute that serves only as a marker on serialized fields.
 */
using UnityEngine;

namespace Assets.tellador.CommonTools.Utils
{
    public class ReadOnlyAttribute : PropertyAttribute
    {
    }
}
