using Steamworks;
using UnityEngine;

/// <summary>
/// Starts the storefront client once for the whole game and keeps it across scenes. Initialized is
/// true only while the client runs and SteamAPI.Init succeeded; everything that talks to the
/// storefront checks it first.
/// </summary>
public class SteamManager : MonoBehaviour
{
    static SteamManager instance;
    bool initialized;

    public static bool Initialized
    {
        get { return instance != null && instance.initialized && SteamAPI.IsSteamRunning(); }
    }

    void Awake()
    {
        if (instance != null && instance != this)
        {
            Destroy(gameObject);
            return;
        }

        instance = this;
        DontDestroyOnLoad(gameObject);

        initialized = SteamAPI.Init();
        if (!initialized)
        {
            Debug.Log("SteamManager: SteamAPI.Init failed, Steam is not running.");
        }
    }

    void Update()
    {
        if (initialized)
        {
            SteamAPI.RunCallbacks();
        }
    }

    void OnDestroy()
    {
        if (instance != this)
        {
            return;
        }

        instance = null;
        if (initialized)
        {
            SteamAPI.Shutdown();
            initialized = false;
        }
    }
}
