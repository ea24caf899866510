/*
 * Lists the three spatial axes X, Y and Z.
 */
using UnityEngine;

namespace TellaDor.Services.VR
{
    public enum Axis { X, Y, Z }
}
