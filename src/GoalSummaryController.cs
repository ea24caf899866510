/*
 * Holds the title and repetitions labels of a goal summary.
 */
using UnityEngine;
using TMPro;

public class GoalSummaryController : MonoBehaviour
{
    public TextMeshProUGUI Title;
    public TextMeshProUGUI Repetitions;

    public GoalSummaryController prueba;
}
