using Steamworks;
using UnityEngine;

/// <summary>
/// Records Steam stats. Changes go to Steam's local cache at once and are uploaded every
/// storeInterval seconds, or at once with ForceStoreStats. Does nothing while Steam is not
/// initialized.
/// </summary>
public class SteamStatsManager : MonoBehaviour
{
    /// <summary>
    /// Each member's name is its Steam stat API name (an int stat).
    /// </summary>
    public enum STEAM_STAT_ID
    {
        STAT_PLAY_COUNT = 0,
        STAT_DIALOGUES_READ,
        STAT_BEST_SCORE,
        STAT_FASTEST_CLEAR_SECONDS
    }

    public enum STEAM_STAT_OP
    {
        Add = 0,
        Set,
        Max,
        Min
    }

    [SerializeField] private float storeInterval = 5f;

    private bool isDirty;
    private float storeTimer;

    private static SteamStatsManager _instance;
    public static SteamStatsManager Instance
    {
        get { return _instance; }
    }

    void Awake()
    {
        // A duplicate removes only this component, as SteamAchievementsManager does.
        if (_instance != null)
        {
            Destroy(this);
            return;
        }
        _instance = this;
    }

    /// <summary>
    /// Applies value to the stored stat: Add adds it, Set replaces the stat, Max keeps the larger
    /// and Min the smaller of the two. A stat Steam does not know, or stats not yet received,
    /// change nothing.
    /// </summary>
    public void RecordStat(STEAM_STAT_ID id, int value, STEAM_STAT_OP op)
    {
        if (!SteamManager.Initialized) return;

        string statName = id.ToString();
        int current;
        if (!SteamUserStats.GetStat(statName, out current))
        {
            Debug.LogWarning($"[Stats] Steam 統計讀取失敗: {statName}");
            return;
        }

        int next = current;
        switch (op)
        {
            case STEAM_STAT_OP.Add: next = current + value; break;
            case STEAM_STAT_OP.Set: next = value; break;
            case STEAM_STAT_OP.Max: next = Mathf.Max(current, value); break;
            case STEAM_STAT_OP.Min: next = Mathf.Min(current, value); break;
        }
        if (next == current) return;

        if (SteamUserStats.SetStat(statName, next))
        {
            isDirty = true;
        }
    }

    /// <summary>
    /// Uploads the cached stats and achievements now.
    /// </summary>
    public void ForceStoreStats()
    {
        if (!SteamManager.Initialized) return;
        isDirty = false;
        storeTimer = 0f;
        SteamUserStats.StoreStats();
    }

    void Update()
    {
        if (!isDirty) return;
        storeTimer += Time.unscaledDeltaTime;
        if (storeTimer >= storeInterval)
        {
            ForceStoreStats();
        }
    }
}
