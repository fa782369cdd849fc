using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Scene changes that go through the loading screen. colorBG is the loading screen's background
/// colour, chosen by the scene that is being left.
/// </summary>
public static class LoadingScreenManager
{
    public static Color colorBG = Color.black;

    public static void LoadScene(int sceneIndex)
    {
        SceneManager.LoadScene(sceneIndex);
    }
}
