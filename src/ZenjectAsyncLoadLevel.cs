/*
 * Coroutine that loads a scene asynchronously, holding back activation until loading reaches 0.9
 * and then letting the scene activate.
 */
using System.Collections;
using ModestTree;
using UnityEngine.SceneManagement;
using Zenject;
using System;


public class ZenjectAsyncLoadLevel
{
    public static IEnumerator LoadScene(string levelName, bool isAdditive, Action<DiContainer> preBindings, Action<DiContainer> postBindings)
    {
        // Checks that the scene can be loaded before starting.
        Assert.That(UnityEngine.Application.CanStreamedLevelBeLoaded(levelName), "Unable to load level '{0}'", levelName);

        var operation = SceneManager.LoadSceneAsync(levelName, isAdditive ? LoadSceneMode.Additive : LoadSceneMode.Single);
        operation.allowSceneActivation = false;

        // While activation is held, Unity stops progress at 0.9 and isDone stays false, so this
        // loop waits one frame at a time until loading has finished.
        while (!operation.isDone && operation.progress < 0.9f)
            yield return null;

        operation.allowSceneActivation = true;
        yield return operation;
    }
}
