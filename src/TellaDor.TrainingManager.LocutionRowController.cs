/*
 * Fills one locution row's alias and content fields from a TMText. When the text is locked, it
 * blocks alias editing, hides the edit button and disables the delete button.
 */
using TrainingManager;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class LocutionRowController : MonoBehaviour
{
    [SerializeField] TMP_InputField aliasInputField;
    [SerializeField] TMP_InputField contentInputField;
    [SerializeField] Button deleteButton;
    [SerializeField] Button editButton;

    public TMP_InputField AliasInputField => aliasInputField;
    public TMP_InputField ContentInputField => contentInputField;
    public Button DeleteButton => deleteButton;
    public Button EditButton => editButton;

    public void Initialize(TMText tmLocution)
    {
        aliasInputField.text = tmLocution.Alias;
        contentInputField.text = tmLocution.Text;

        // Locked is a string, so only an exact, case-sensitive "True" locks the row; the content
        // field stays editable either way.
        if (tmLocution.Locked == true.ToString())
        {
            aliasInputField.interactable = false;
            editButton.gameObject.SetActive(false);
            deleteButton.interactable = false;
        }
    }
}
