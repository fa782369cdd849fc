using UnityEngine;

public static class UnityUtils
{
    /// <summary>
    /// Instantiates prefab so that the copy arrives inactive: its Awake and OnEnable wait until the
    /// caller has set it up and activates it. The prefab keeps its own active state.
    /// </summary>
    public static GameObject InstantiateDisabled(GameObject prefab, Vector3 position, Quaternion rotation, Transform parent = null)
    {
        bool prefabActive = prefab.activeSelf;
        prefab.SetActive(false);

        GameObject obj = parent != null
            ? Object.Instantiate(prefab, position, rotation, parent)
            : Object.Instantiate(prefab, position, rotation);

        prefab.SetActive(prefabActive);
        return obj;
    }
}
