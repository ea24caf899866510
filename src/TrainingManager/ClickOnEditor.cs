/*
 * Delegate for an editor click, with the ground point, the hit object and an integer key.
 */
using UnityEngine;

namespace TrainingManager
{
    public delegate void ClickOnEditor(Vector3 ground, GameObject hitObject,int key);
}
