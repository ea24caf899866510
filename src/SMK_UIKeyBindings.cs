/*
 * Each enabled instance is held in a static list shared by all instances and removed again when
 * disabled. Each frame, Update returns early unless this GameObject is the EventSystem's current
 * selection.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System.Collections.Generic;

public class SMK_UIKeyBindings : MonoBehaviour
{
    public KeyCode[] keyCodes;

    static List<SMK_UIKeyBindings> mList = new List<SMK_UIKeyBindings>();

    protected virtual void OnEnable() { mList.Add(this); }
    protected virtual void OnDisable() { mList.Remove(this); }

    private void OnNavigate(KeyCode key)
    {
    }

    protected virtual void Update()
    {
        if (EventSystem.current.currentSelectedGameObject != gameObject) return;
        for (int i = 0; i < keyCodes.Length; i++)
        {
        }
    }

    protected virtual void OnBindingKey(KeyCode key){ }
}
