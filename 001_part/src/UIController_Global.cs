using System.Collections;
using UnityEngine;

/// <summary>
/// The canvas kept across scenes (the object tagged MainCanvasGlobal, made from a prefab by the
/// menu or the level when missing). It shows the save icon for a short while after each save.
/// </summary>
public class UIController_Global : MonoBehaviour
{
    public static UIController_Global Instance { get; private set; }

    [SerializeField] private GameObject saveIcon;
    [Tooltip("Seconds, in real time, the save icon stays on after a save.")]
    [SerializeField] private float saveIconTime = 2f;

    private Coroutine coroutine_SaveIcon;

    private void Awake()
    {
        // Only one global canvas lives at a time; a second copy removes itself.
        if (Instance != null && Instance != this)
        {
            Destroy(gameObject);
            return;
        }

        Instance = this;
        DontDestroyOnLoad(gameObject);
    }

    /// <summary>
    /// Each save shows the icon again and restarts its timer, so a run of saves keeps it on until
    /// saveIconTime after the last one.
    /// </summary>
    public void SaveIcon_Enable(bool state)
    {
        if (coroutine_SaveIcon != null)
        {
            StopCoroutine(coroutine_SaveIcon);
            coroutine_SaveIcon = null;
        }

        saveIcon.SetActive(state);

        if (state)
        {
            coroutine_SaveIcon = StartCoroutine(Coroutine_SaveIcon_Disable());
        }
    }

    private IEnumerator Coroutine_SaveIcon_Disable()
    {
        // Real time, so the icon also goes away while the game is paused.
        yield return new WaitForSecondsRealtime(saveIconTime);

        saveIcon.SetActive(false);
        coroutine_SaveIcon = null;
    }
}
