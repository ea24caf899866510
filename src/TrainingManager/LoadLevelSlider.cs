/*
 * Declares an empty MonoBehaviour component with no fields or behaviour.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

namespace TrainingManager
{
public class LoadLevelSlider : MonoBehaviour
{
}
}
