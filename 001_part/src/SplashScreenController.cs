/*
 * Runs the startup splash screen. Awake loads the level save, detaches the splash parent's
 * children (keeping those marked DontDestroyOnLoad alive across scenes), preloads text-animation
 * and dialogue data, and applies the saved resolution, frame cap and vsync. OnEnable then shows
 * each PC logo in turn and loads build index 1.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Febucci.UI.Core;
using VIDE_Data;

public class SplashScreenController : MonoBehaviour
{
    [Header("Parent")]
    [SerializeField] private GameObject splashParent;

    [Header("Visuals")]
    [SerializeField] private List<GameObject> listLogo_PC;
    [SerializeField] private List<GameObject> listLogo_Console;
    [SerializeField] private Animator animBlack;

    private bool allowSkip;

    Coroutine coroutine_logo;

    private void Awake()
    {
        SaveSystem.Load_Level();

        // Children are copied to a list first, because reparenting while looping over the
        // transform would change what is being iterated.
        List<Transform> tmpList = new List<Transform>();

        // Unparent all objects, and keep the ones with the "DontDestroyOnLoad" component across scenes
        foreach (Transform child in splashParent.transform)
        {
            tmpList.Add(child);
        }

        foreach (Transform child in tmpList)
        {
            child.SetParent(null);

            if (child.GetComponent<DontDestroyOnLoad>() != null)
            {
                DontDestroyOnLoad(child.gameObject);
            }
        }


        TAnimBuilder.InitializeGlobalDatabase();
        VD2 vD2 = new VD2();
        vD2.PreloadAllDialogues();

        // Set Initial Resolution
        if (SettingsVideo_Static.SetResolutionIndex_FromStart() >= 0)
        {
            SettingsVideo_Static.SetResolution_FromIndex(true);
        }

        // Set Max FPS Initial Value
        if (SettingsVideo_Static.SetMaxFPSIndex_FromStart() >= 0)
        {
            SettingsVideo_Static.SetMaxFPS_FromIndex();
        }

        QualitySettings.vSyncCount = SaveSystem.Load_Settings_Video().vsync ? 1 : 0;

        Debug.Log("VSync: " + QualitySettings.vSyncCount);
    }

    private void OnEnable()
    {
        coroutine_logo = StartCoroutine(Coroutine_Logo());
    }

    IEnumerator Coroutine_Logo()
    {
        List<GameObject> listLogo = listLogo_PC;
            
        // Each logo shows for 2.5 s with a fade trigger, followed by a 0.5 s gap. For example,
        // three logos take 9 s before the scene loads.
        for (int i = 0; i < listLogo.Count; i++)
        {
            listLogo[i].SetActive(true);
            animBlack.SetTrigger("fade");
            yield return new WaitForSeconds(2.5f);
            listLogo[i].SetActive(false);
            yield return new WaitForSeconds(0.5f);
        }

        yield return null;

        SceneManager.LoadScene(1);

        coroutine_logo = null;
    }

    private void Skip()
    {
        if (!allowSkip)
        {
            return;
        }

        // allowSkip is cleared before loading, so a skip requests the scene load only once.
        allowSkip = false;

        SceneManager.LoadScene(1);
    }
}
