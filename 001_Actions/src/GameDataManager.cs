/*
 * Persistent singleton whose first Awake copies its inspector-assigned settings into GameData,
 * initializes player data and loads the save, then creates the save folder if missing and hides
 * the cursor; Initialized turns true only after all of this.
 */
using UnityEngine;
using System.IO;

public class GameDataManager : MonoBehaviour
{
    [SerializeField] private DialogDataSetting dialogDataSetting;
    [SerializeField] private AchievementSetting achievementSetting;
    [SerializeField] private PlayerData playerData;

    private static bool _Initialized = false;
    private static GameDataManager instance;
    public static GameDataManager Instance => instance;
    public static bool Initialized => _Initialized;

    private void Awake()
    {
        // Any later copy destroys itself and returns, so setup runs once.
        if (Instance != null)
        {
            Destroy(this.gameObject);
            return;
        }

        instance = this;
        DontDestroyOnLoad(this.gameObject);

        if (GameData.dialogDataSetting == null)
            GameData.dialogDataSetting = dialogDataSetting;

        if (GameData.achievementSetting == null)
            GameData.achievementSetting = achievementSetting;

        if (GameData.playerData == null)
        {
            GameData.playerData = playerData;
            GameData.playerData.Init();
            SaveManager.Load();
        }

        // Only the directory part of the full save path is created.
        string savePath = Path.GetDirectoryName(GameData.FullSavePath);
        if (!Directory.Exists(savePath))
        {
            Debug.LogWarning("資料夾不存在，正在建立: " + savePath);
            Directory.CreateDirectory(savePath);
        }
        
        Cursor.visible = false;

        _Initialized = true;
    }
}
