/*
 * Declares an empty MonoBehaviour component that adds no fields or Unity callbacks.
 */
using UnityEngine;

public class MemoryFootprinter : MonoBehaviour
{
}
