/*
 * Holds a GDK reference, a static Instance field, and inspector references to a splash prefab and
 * loading canvas; no methods.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class XBoxSettings : MonoBehaviour
{
    public Microsoft.Xbox.Gdk gdk;
    private bool initialized = false;
    public static XBoxSettings Instance;
    [SerializeField]
    private GameObject splashScreenPrefab;
    [SerializeField]
    private Canvas loadingCanvas;
}
