using System.Collections;
using UnityEngine;

/// <summary>
/// Runs coroutines for static code: they belong to no scene object and survive scene loads. The
/// runner is a hidden component on an object kept with DontDestroyOnLoad, made on first use.
/// </summary>
public static class StaticCoroutine
{
    class Runner : MonoBehaviour
    {
    }

    static Runner runner;

    public static Coroutine Start(IEnumerator routine)
    {
        if (runner == null)
        {
            GameObject obj = new GameObject("StaticCoroutine");
            Object.DontDestroyOnLoad(obj);
            runner = obj.AddComponent<Runner>();
        }

        return runner.StartCoroutine(routine);
    }
}
