using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The resolutions and frame caps the settings offer, with the chosen index of each. The indexes
/// come from the saved video settings and are applied through Screen and Application.
/// </summary>
public static class SettingsVideo_Static
{
    public static List<(int width, int height)> resolutions = new List<(int width, int height)>
    {
        (1280, 720),
        (1366, 768),
        (1600, 900),
        (1920, 1080),
        (2560, 1440),
        (3840, 2160)
    };
    /// <summary>
    /// Labels for resolutions, one per entry and in the same order.
    /// </summary>
    public static List<string> listResolutionsStr = resolutions.ConvertAll(r => r.width + " x " + r.height);
    /// <summary>
    /// Index into resolutions; -1 until a saved resolution matches an entry.
    /// </summary>
    public static int resCurIndex = -1;

    /// <summary>
    /// Frame caps; -1 leaves the rate to the platform.
    /// </summary>
    static readonly List<int> maxFPSs = new List<int> { 30, 60, 120, 144, -1 };
    static int maxFPSCurIndex = -1;

    /// <summary>
    /// Finds the saved width and height among the resolutions; -1 when none matches, for example
    /// before any resolution was saved.
    /// </summary>
    public static int SetResolutionIndex_FromStart()
    {
        SaveData_SettingsVideo data = SaveSystem.Load_Settings_Video();
        resCurIndex = resolutions.FindIndex(r => r.width == data.width && r.height == data.height);
        return resCurIndex;
    }

    /// <summary>
    /// Applies resolutions[resCurIndex]. At start the saved full-screen state goes with it; later
    /// calls keep the screen's current state.
    /// </summary>
    public static void SetResolution_FromIndex(bool useSavedFullScreen)
    {
        if (resCurIndex < 0 || resCurIndex >= resolutions.Count)
        {
            return;
        }

        bool fullScreen = useSavedFullScreen ? SaveSystem.Load_Settings_Video().fullScreen : Screen.fullScreen;
        Screen.SetResolution(GetWidth(), GetHeight(), fullScreen);
    }

    public static int GetWidth()
    {
        return resolutions[resCurIndex].width;
    }

    public static int GetHeight()
    {
        return resolutions[resCurIndex].height;
    }

    /// <summary>
    /// The video settings save keeps no frame cap (Save_Settings_Video_MaxFPS stores nothing), so
    /// the start index is the uncapped entry.
    /// </summary>
    public static int SetMaxFPSIndex_FromStart()
    {
        maxFPSCurIndex = maxFPSs.IndexOf(-1);
        return maxFPSCurIndex;
    }

    public static void SetMaxFPS_FromIndex()
    {
        if (maxFPSCurIndex < 0 || maxFPSCurIndex >= maxFPSs.Count)
        {
            return;
        }

        Application.targetFrameRate = maxFPSs[maxFPSCurIndex];
    }
}
