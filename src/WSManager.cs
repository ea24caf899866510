using System.Collections.Generic;
using System.Collections;
using UnityEngine;

using TellaDor;

/// <summary>
/// Web services manager. Is a MonoSingleton that is in charge of registering the WS and poling them asynchronously
/// </summary>
public class WSManager : MonoSingleton<WSManager>
{
    /// <summary>
    /// The list of WS registered
    /// </summary>
    private static List<WS> m_WSs = new List<WS>();
    /// <summary>
    /// Each registered WS is polled every half second.
    /// </summary>
    private const float m_UpdateDelay = 0.5f;

    public override void Init()
    {
        if(!Instance)
        {
            DontDestroyOnLoad(gameObject);
        }
    }
    private void Start()
    {
        StartCoroutine(UpdateCoroutine());
    }
    public void Register(WS ws)
    {
        // The list is static, so every instance shares the same registrations.
        m_WSs.Add(ws);
    }
    /// <summary>
    /// Gets the pending tasks
    /// </summary>
    /// <value>The pending tasks</value>
    public int remainingTask { get { return m_WSs.Count; } }
    /// <summary>
    /// Coroutine that polls the WS
    /// </summary>
    private IEnumerator UpdateCoroutine()
    {
        while (true)
        {
            List<WS> wssToRemove = new List<WS>(); 
            for (int i = 0; i < m_WSs.Count; i++)
            {
                // CheckResponse returns true once the WS has delivered its result; it is then
                // removed.
                if (m_WSs[i].CheckResponse())
                {
                    wssToRemove.Add(m_WSs[i]);
                }
            }
            // Removal happens after the loop so indices do not shift while polling.
            for (int i = 0; i < wssToRemove.Count; i++)
            {
                if (m_WSs.Contains(wssToRemove[i]))
                {
                    m_WSs.Remove(wssToRemove[i]);
                }
            }
            yield return new WaitForSeconds(m_UpdateDelay);
        }
    }

    public override string ToString()
    {
        return "[WSManager] Pending elements:" + m_WSs.Count;
    }
}
