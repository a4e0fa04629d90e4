// Stands in for Steamworks.NET's SteamManager (its Unity script, global namespace): a persistent singleton
// that starts Steam in Awake, runs Steam's callbacks each frame and shuts Steam down with it.
using Steamworks;
using StandIn;
using UnityEngine;

[DisallowMultipleComponent]
public class SteamManager : MonoBehaviour
{
    protected static bool s_EverInitialized;
    protected static SteamManager s_instance;

    static SteamManager()
    {
        UnityHost.Resetting += () =>
        {
            s_instance = null;
            s_EverInitialized = false;
        };
    }

    /// <summary>Reading Instance creates a SteamManager when none exists, as Steamworks.NET does.</summary>
    protected static SteamManager Instance
    {
        get
        {
            if (s_instance == null)
            {
                return new GameObject("SteamManager").AddComponent<SteamManager>();
            }
            return s_instance;
        }
    }

    protected bool m_bInitialized;

    public static bool Initialized => Instance.m_bInitialized;

    protected virtual void Awake()
    {
        if (s_instance != null)
        {
            Destroy(gameObject);
            return;
        }
        s_instance = this;

        if (s_EverInitialized)
        {
            throw new System.Exception("Tried to Initialize the SteamAPI twice in one session!");
        }

        DontDestroyOnLoad(gameObject);

        m_bInitialized = SteamAPI.Init();
        if (!m_bInitialized)
        {
            Debug.LogError("[Steamworks.NET] SteamAPI_Init() failed.", this);
            return;
        }
        s_EverInitialized = true;
    }

    protected virtual void OnEnable()
    {
        if (s_instance == null)
        {
            s_instance = this;
        }
    }

    protected virtual void OnDestroy()
    {
        if (s_instance != this)
        {
            return;
        }
        s_instance = null;
        if (!m_bInitialized)
        {
            return;
        }
        SteamAPI.Shutdown();
    }

    protected virtual void Update()
    {
        if (!m_bInitialized)
        {
            return;
        }
        SteamAPI.RunCallbacks();
    }
}
