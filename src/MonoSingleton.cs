/*
 * Base for components reached through a static Instance. The getter returns the cached component,
 * else looks for one in the scene, else creates a new GameObject named "_" plus the type name and
 * carries T. Awake registers the first instance to wake and calls the virtual Init hook for it.
 * OnApplicationQuit clears the cache.
 */
using UnityEngine;

public abstract class MonoSingleton<T> : MonoBehaviour where T : MonoSingleton<T>
{
    public static T Instance
    {
        get
        {
            if (m_Instance == null)
            {
                m_Instance = FindObjectOfType(typeof(T)) as T;

                if (m_Instance == null)
                {
                    Debug.LogWarning("No instance of " + typeof(T) + ", a temporary one is created.");

                    m_Instance = new GameObject("_" + typeof(T), typeof(T)).GetComponent<T>();

                    if (m_Instance == null)
                    {
                        Debug.LogError("Problem during the creation of " + typeof(T));
                    }
                }
            }
            return m_Instance;
        }
    }

    private static T m_Instance;

    private void Awake()
    {
        // A later component of the same type does not replace the registered one, and Init is not
        // called for it.
        if (m_Instance == null)
        {
            m_Instance = this as T;
            m_Instance.Init();
        }
    }

    public virtual void Init()
    {
    }

    private void OnApplicationQuit()
    {
        m_Instance = null;
    }
}
