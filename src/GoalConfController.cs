/*
 * Steps a repetition count that is stored as text in a label. Each click parses the label and
 * keeps the count between 1 and maxRepetitions.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using System;

public class GoalConfController : MonoBehaviour
{
    [SerializeField] private int maxRepetitions = 99;
    public TMP_InputField Title;
    public TextMeshProUGUI Repetitions;
    public TextMeshProUGUI InternVariable;

    public Button IncreaseButton;
    public Button DecreaseButton;
    public Button DeleteButton;

    public void IncreaseRepetitions()
    {
        // Convert.ToInt32 throws FormatException if the label holds non-numeric text.
        int value = Convert.ToInt32(Repetitions.text);

        // At the cap nothing changes: with the default of 99, "99" stays "99".
        if (value<maxRepetitions)
        {
            value++;
            Repetitions.text = value.ToString();
        }        
    }

    public void DecreaseRepetitions()
    {
        int value = Convert.ToInt32(Repetitions.text);

        if (value > 1)
        {
            value--;
            Repetitions.text = value.ToString();
        }
    }
}
