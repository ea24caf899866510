/*
 * Stores one lane number for a level crossing, set in the inspector.
 */
using UnityEngine;
 
public class LevelCrossingDescriptor : MonoBehaviour 
{ 
    public int lane;
}
