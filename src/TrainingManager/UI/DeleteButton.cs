/*
 * Registers a click listener on the attached Button when the component wakes, and removes all of
 * that button's listeners when destroyed.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TrainingManager.UI
{
    [System.Serializable]
    public class DeleteButton : MonoBehaviour
    {
        void Awake()
        {
            GetComponent<Button>().onClick.AddListener(HandleOnClick);
        }

        public void HandleOnClick()
        {
        }

        private void OnDestroy()
        {
            GetComponent<Button>().onClick.RemoveAllListeners();
        }
    }
}
