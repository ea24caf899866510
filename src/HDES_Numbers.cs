/*
 * Holds two sprite arrays set in the Unity inspector for other components to read; it has no
 * logic.
 */
using UnityEngine;

public class HDES_Numbers : MonoBehaviour
{
    public Sprite[] InfractionNumbers;
    public Sprite[] PanelNumbers;
}
