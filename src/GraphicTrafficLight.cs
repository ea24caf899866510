/*
 * Marks a traffic light with an id and a halo object whose children start hidden. It raises
 * OnBarrierCollision when a non-trigger collider enters its trigger.
 */
using System;
using UnityEngine;

[ExecuteInEditMode]
public class GraphicTrafficLight : MonoBehaviour
{
    [SerializeField] public int _id;

    public int ID => _id;

    public GameObject _Halo;     

    public event Action OnBarrierCollision;

    void Start()
    {
        foreach (Transform child in _Halo.transform)
        {
            child.gameObject.SetActive(false);
        }
    }

    [ContextMenu("Fill")]
    void Fill()
    {
        // Fill takes the id from the sibling index and treats the third child as the halo.
        _id = transform.GetSiblingIndex();
        _Halo = transform.GetChild(2).gameObject;
    }

    void OnTriggerEnter(Collider other)
    {
        if (ObjectUtil.IsNotNull(OnBarrierCollision) && !other.isTrigger)
        {
            OnBarrierCollision();
        }
    }
}
