/*
 * Holds the sprites for the normal, hover and pressed states of initial, middle and final route
 * nodes, along with the node button's size and its height above the floor.
 */
using System;
using UnityEngine;

[Serializable]
public class NodeUISettings
{
    [Header("Initial node sprites")]
    public Sprite initialNormal;
    public Sprite initialHover;
    public Sprite initialPressed;

    [Header("Middle node sprites")]
    public Sprite middleNormal;
    public Sprite middleHover;
    public Sprite middlePressed;

    [Header("Final node sprites")]
    public Sprite finalNormal;
    public Sprite finalHover;
    public Sprite finalPressed;

    [Header("Node button size parameters")]
    public float nodeButtonFloorSeparation;
    public float nodeButtonSize;
}
