/*
 * Starts a scene load on a coroutine, either replacing the current scene or adding to it. It keeps
 * the last started operation so callers can poll its progress through the async property.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AsyncLoader : MonoBehaviour
{
    AsyncOperation _async;

    public void AsyncLoadLevel(string level)
    {
        StartCoroutine(loadLevel(level));
    }

    public void AsyncLoadLevelAdditive(string level)
    {
        StartCoroutine(loadLevelAdditive(level));
    }

    public System.Collections.IEnumerator loadLevel(string nextLevel)
    {
        _async = Application.LoadLevelAsync(nextLevel);
        yield return _async;
    }

    IEnumerator loadLevelAdditive(string nextLevel)
    {
        _async = Application.LoadLevelAdditiveAsync(nextLevel);
        yield return _async;
    }

    /// <summary>
    /// Null until a load has started; each new load replaces it.
    /// </summary>
    public AsyncOperation async
    {
        get
        {
            return _async;
        }
    }
}
