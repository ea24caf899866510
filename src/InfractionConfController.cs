/*
 * Holds one infraction row's widgets and its selected infraction id. Its points value is kept as
 * text and stepped between 1 and maxPoints, so 99 stays 99 and 1 stays 1.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class InfractionConfController : MonoBehaviour
{
    public string Id { get; set; }
	public TextMeshProUGUI Points;
    [SerializeField] private int maxPoints = 99;

    public Button IncreaseButton;
    public Button DecreaseButton;
    public Button DeleteButton;

    public TMP_Dropdown InfractionDropdown;
    public TextMeshProUGUI InfractionText;

    public void IncreasePoints()
	{
		// Convert.ToInt32 throws if the label holds text that is not a number.
		var inf = Convert.ToInt32(Points.text);
		if(inf < maxPoints){
			inf++;
			Points.text = inf.ToString();
        }
    }

    public void DecreasePoints()
	{
		var inf = Convert.ToInt32(Points.text);
		if(inf > 1){
			--inf;
			Points.text = inf.ToString();
        }
    }
}
