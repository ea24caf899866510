/*
 * On Start, loads the scene named SimulationScene additively, so the current scene stays loaded
 * alongside it.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class LoadSimScene : MonoBehaviour
{
    private void Start()
    {
        SceneManager.LoadScene("SimulationScene", LoadSceneMode.Additive);
    }
}
