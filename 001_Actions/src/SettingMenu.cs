/*
 * Runs the settings panel. It fills the resolution and language dropdowns, loads saved display,
 * frame-rate, volume and vibration values into the controls, and writes each later change to the
 * screen, the FMOD buses and PlayerPrefs (vibration goes through ES3). Init has a per-instance
 * guard, and the static IsInit lets only the first initialization apply stored values through
 * LoadSettings. Controls are filled before their listeners are attached, so loading never fires
 * the setters; LoadSettings calls them directly instead. UpdateResolutions, SetFullscreen and
 * SetResolution share the resolutions list and the two index fields.
 */
using System;
using FMOD.Studio;
using FMODUnity;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Localization.Settings;
using UnityEngine.Localization;
using TMPro;
using UnityEngine.ResourceManagement.AsyncOperations;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class SettingMenu : MonoBehaviour
{
   
    public TMP_Dropdown languageDropdown;

    public TMP_Dropdown resolutionDropdown;
    /// <summary>
    /// Index of the last resolution option; -1 when no display size passes the filter in
    /// UpdateResolutions.
    /// </summary>
    private int resolutionDropdownMax;
    
    public Toggle fullscreenTogger;
    public Toggle FPS30Togger;
    public Toggle FPS60Togger;
    public Toggle FPS120Togger;

    public Slider Slider_All;
    public Slider Slider_Game;
    public Slider Slider_Effect;
    public EventReference soundEffectCheck;
    public Slider Slider_Voice;
    public EventReference soundVoiceCheck;

    public Toggle JoystickVibrationTogger;

    public EventReference soundOpen;
    public EventReference soundClose;

    public Button btnClose;

    public GameObject ClosedNeedToOpen;

    /// <summary>
    /// Collected from children, inactive ones included, by Start or OnEnable, whichever runs first;
    /// Init switches them off during setup and back on at the end.
    /// </summary>
    private SoundEffectsBase[] soundEffectsBases;

    /// <summary>
    /// Static, so it outlives any one menu: false until the first LoadSettings finishes. While
    /// false, the close/open UI sounds in the setters and the vibration listener are skipped.
    /// </summary>
    public static bool IsInit = false;

    /// <summary>
    /// Copy of the master slider value, readable without a menu instance; only SetAllVolume updates
    /// it.
    /// </summary>
    public static float Volume_All = 1.0f;

    private bool isMacOS 
    {
        get 
        {
            return Application.platform == RuntimePlatform.OSXPlayer || Application.platform == RuntimePlatform.OSXEditor;
        }
    }

    /// <summary>
    /// Filtered 16:9 and 16:10 sizes in dropdown order, so dropdown option i is resolutions[i].
    /// </summary>
    private List<Resolution> resolutions = new List<Resolution>();
    private List<Resolution> resolutionsTest = new List<Resolution>();

    /// <summary>
    /// Dropdown index of the monitor's desktop size; used as the default when no resolution has
    /// been saved.
    /// </summary>
    private int BaseCurrentResolutionIndex;
    /// <summary>
    /// Dropdown index of the applied size; SetFullscreen reads it to reapply a size when going
    /// fullscreen.
    /// </summary>
    private int nowCurrentResolutionIndex;


    /// <summary>
    /// Localization startup handle; its completion fills the language dropdown through
    /// InitializeCompleted.
    /// </summary>
    AsyncOperationHandle m_InitializeOperation;

    /// <summary>
    /// Looked up in Init by path; they must exist before any volume setter runs.
    /// </summary>
    private Bus masterBus;
    private Bus BGMBus;
    private Bus effectBus;
    private Bus voiceBus;

    public bool isShow => gameObject.activeSelf;

    /// <summary>
    /// Makes Init run once per instance; Awake resets it.
    /// </summary>
    private bool _isDataSetting = false;

    private static SettingMenu _instance;
    public static SettingMenu Instance => _instance;

    public void Awake()
    {
       _isDataSetting = false;
        // The most recently awakened menu becomes Instance.
        _instance = this;
    }
    public void Start()
    {
        // OnEnable runs before Start and normally collects these already; the check avoids a
        // second search.
        if (soundEffectsBases == null)
            soundEffectsBases = GetComponentsInChildren<SoundEffectsBase>(true);
        Init();
    }

    public void OnEnable()
    {

        if (soundEffectsBases == null)
            soundEffectsBases = GetComponentsInChildren<SoundEffectsBase>(true);
        // All are switched off in one pass and back on in a second, so each has been off before
        // any is re-enabled.
        for (int i = 0; i < soundEffectsBases.Length; i++)
        {
            soundEffectsBases[i].SetActive(false);
        }

        for (int i = 0; i < soundEffectsBases.Length; i++)
        {
            soundEffectsBases[i].SetActive(true);
        }

    }

    public void Init() 
    {
        // OnSetting calls Init on every show, and this guard makes every call after the first a
        // no-op.
        if (_isDataSetting)
            return;
        _isDataSetting = true;


        var fullscreen = true;
        int fps = 60;

        float volume_All;
        float volume_Game;
        float volume_Effect;
        float volume_Voice;

        //關閉sfx 避免起始後不當音效
        for (int i = 0; i < soundEffectsBases.Length; i++)
        {
            soundEffectsBases[i].SetActive(false);
        }

        // Rebuilds the options and sets nowCurrentResolutionIndex from the window size; the saved
        // index read below then replaces it.
        UpdateResolutions();

        // Placeholder stays shown, with the dropdown disabled, until the locale operation
        // completes.
        languageDropdown.ClearOptions();
        languageDropdown.options.Add(new TMP_Dropdown.OptionData("Loading..."));
        languageDropdown.interactable = false;
        m_InitializeOperation = LocalizationSettings.SelectedLocaleAsync;
        if (m_InitializeOperation.IsDone)
            InitializeCompleted(m_InitializeOperation);
        else
            m_InitializeOperation.Completed += InitializeCompleted;

        //是否首次遊玩遊戲
        if (!PlayerPrefs.HasKey(SaveManager.Setting_ResolutionPreferenceName))
        {
            // First run only: go fullscreen at the size just found. The resolution listener is not
            // attached yet, so the dropdown update inside SetFullscreen does not reach
            // SetResolution.
            SetFullscreen(true);
        }

        // Saved dropdown index, falling back to the desktop size's index.
        nowCurrentResolutionIndex = PlayerPrefs.GetInt(SaveManager.Setting_ResolutionPreferenceName, BaseCurrentResolutionIndex);


        var AntiAliasing = PlayerPrefs.GetInt(SaveManager.Setting_AntiAliasingPreferenceName, 1);

        fullscreen = Convert.ToBoolean(PlayerPrefs.GetInt(SaveManager.Setting_FullscreenPreferenceName, 1));
        var borderless = Convert.ToBoolean(PlayerPrefs.GetInt(SaveManager.Setting_BorderlessPreferenceName, 0));

        fps = PlayerPrefs.GetInt(SaveManager.Setting_FPSPreferenceName, 60);

        volume_All = PlayerPrefs.GetFloat(SaveManager.Volume_AllVolumeName, 1.0f);
        volume_Game = PlayerPrefs.GetFloat(SaveManager.Volume_GameVolumeName, 1.0f);
        volume_Effect = PlayerPrefs.GetFloat(SaveManager.Volume_EffectVolumeName, 1.0f);
        volume_Voice = PlayerPrefs.GetFloat(SaveManager.Volume_VoiceVolumeName, 1.0f);

        var backgroundEffects = Convert.ToBoolean(PlayerPrefs.GetInt(SaveManager.Setting_BackgroundEffectsPreferenceName, 1));
        // Vibration is kept with ES3 rather than PlayerPrefs and defaults to on.
        GameData.JoystickVibration = ES3.Load<bool>(SaveManager.Setting_JoystickVibrationPreferenceName, true);
        var isJoystickVibration = GameData.JoystickVibration;


        // Controls are set before the listeners below are added, so none of these assignments
        // trigger a setter.
        resolutionDropdown.value = nowCurrentResolutionIndex;
        fullscreenTogger.isOn = fullscreen;
        GameData.FPS = fps;
        // A stored rate other than 30, 60 or 120 leaves all three toggles as they are.
        switch (fps)
        {
            case 30:
                FPS30Togger.isOn = true;
                break;
            case 60:
                FPS60Togger.isOn = true;
                break;
            case 120:
                FPS120Togger.isOn = true;
                break;
        }
        Slider_All.value = volume_All;
        Slider_Game.value = volume_Game;
        Slider_Effect.value = volume_Effect;
        Slider_Voice.value = volume_Voice;
        JoystickVibrationTogger.isOn = isJoystickVibration;


        resolutionDropdown.onValueChanged.AddListener(SetResolution);
        languageDropdown.onValueChanged.AddListener(SetLanguage);
        Slider_All.onValueChanged.AddListener(SetAllVolume);
        Slider_Game.onValueChanged.AddListener(SetGameVolume);
        Slider_Effect.onValueChanged.AddListener(SetEffectVolume);
        Slider_Voice.onValueChanged.AddListener(SetVoiceVolume);
        fullscreenTogger.onValueChanged.AddListener(SetFullscreen);
        FPS30Togger.onValueChanged.AddListener(SetFPS30);
        FPS60Togger.onValueChanged.AddListener(SetFPS60);
        FPS120Togger.onValueChanged.AddListener(SetFPS120);
        JoystickVibrationTogger.onValueChanged.AddListener(delegate (bool arg0)
        {
            // Plays the closing sound only after startup and only when vibration is switched off.
            if (IsInit && arg0 == false)
            {
                AudioManager.Instance.PlayOneShotUI(soundClose, Vector3.zero);
            } 
            GameData.JoystickVibration = arg0;
            ES3.Save<bool>(SaveManager.Setting_JoystickVibrationPreferenceName, arg0);
        });
        // Closing hides the panel first, then calls Save.
        btnClose.onClick.AddListener(delegate ()
        {
            OnSetting(false);
            Save();
        });

        // Fetched before LoadSettings, whose volume calls set these buses.
        masterBus = RuntimeManager.GetBus("bus:/");
        BGMBus = RuntimeManager.GetBus("bus:/BGM");
        effectBus = RuntimeManager.GetBus("bus:/Effect/Other");
        voiceBus = RuntimeManager.GetBus("bus:/Effect/Voice");

        // Only the first menu to initialize in this run pushes stored values to the engine; later
        // instances only show them in the controls.
        if (!IsInit)
        {
            Debug.Log("[ SettingMenu ] LoadSettings...");

            LoadSettings();
            IsInit = true;
        }


        //啟用sfx
        for (int i = 0; i < soundEffectsBases.Length; i++)
        {
            soundEffectsBases[i].SetActive(true);
        }
    }


    private void SetFPS120(bool arg0)
    {
        // Acts only when this toggle turns on; turning a toggle off does nothing. vSync is
        // disabled because Unity ignores targetFrameRate while vSync is on.
        if (arg0)
        {
            Application.targetFrameRate = 120;

            //關垂直同步
            QualitySettings.vSyncCount = 0;

            GameData.FPS = 120;
            PlayerPrefs.SetInt(SaveManager.Setting_FPSPreferenceName, 120);
        }
    }
    /// <summary>
    /// Same as SetFPS120 at 60 frames per second.
    /// </summary>
    private void SetFPS60(bool arg0)
    {
        if (arg0)
        {
            Application.targetFrameRate = 60;

            //關垂直同步
            QualitySettings.vSyncCount = 0;

            GameData.FPS = 60;
            PlayerPrefs.SetInt(SaveManager.Setting_FPSPreferenceName, 60);
        }
    }
    /// <summary>
    /// Same as SetFPS120 at 30 frames per second.
    /// </summary>
    private void SetFPS30(bool arg0)
    {
        if (arg0)
        {
            Application.targetFrameRate = 30;

            //關垂直同步
            QualitySettings.vSyncCount = 0;

            GameData.FPS = 30;
            PlayerPrefs.SetInt(SaveManager.Setting_FPSPreferenceName, 30);
        }
    }

    private void UpdateResolutions()
    {
        //新增選項
        resolutionDropdown.ClearOptions();
        List<string> options = new List<string>();
        resolutions.Clear();
        resolutionsTest.Clear();

        //取得可選畫面解析度
        for (int i = 0; i < Screen.resolutions.Length; i++)
        {
            // Only sizes of at least 1024 x 768 are offered.
            if (Screen.resolutions[i].width >= 1024 && Screen.resolutions[i].height >= 768)
            {
                // Skips a size equal to the last kept one, because Screen.resolutions can list the
                // same size once per refresh rate; only repeats that sit next to each other are
                // caught.
                if (resolutions.Count > 0)
                {
                    if (resolutions[resolutions.Count - 1].width == Screen.resolutions[i].width)
                    {
                        if (resolutions[resolutions.Count - 1].height == Screen.resolutions[i].height)
                        {
                            continue;
                        }
                    }
                }

                // Landscape only, and the height must match an exact 16:9 or 16:10 scaling of the
                // width. 1920 x 1080 passes (1920 / 16 * 9 = 1080). 1920 x 1200 passes as 16:10.
                // 1366 x 768 fails (1366 / 16 * 9 = 768.375).
                if (Screen.resolutions[i].height <= Screen.resolutions[i].width)
                {
                    if (Screen.resolutions[i].width / 16.0f * 9.0f == Screen.resolutions[i].height)
                    {
                        Debug.Log("16:9 Resolution: " + Screen.resolutions[i].width + " x " + Screen.resolutions[i].height);
                        resolutions.Add(Screen.resolutions[i]);
                    }
                    else if (Screen.resolutions[i].width / 16.0f * 10.0f == Screen.resolutions[i].height)
                    {
                        Debug.Log("16:10 Resolution: " + Screen.resolutions[i].width + " x " + Screen.resolutions[i].height);
                        resolutions.Add(Screen.resolutions[i]);
                    }
                }
            }
        }

        // Flips the order; Screen.resolutions lists sizes lowest first, so the largest size
        // becomes option 0.
        resolutions.Reverse();
        //分辨率
        for (int i = 0; i < resolutions.Count; i++)
        {
            string resoutionText = resolutions[i].width.ToString() + " x " + resolutions[i].height.ToString();
            options.Add(resoutionText);

            // If the desktop size is missing from the list, BaseCurrentResolutionIndex keeps its
            // previous value (0 at first).
            if (resolutions[i].width == Screen.currentResolution.width)
            {
                if (resolutions[i].height == Screen.currentResolution.height)
                {
                    BaseCurrentResolutionIndex = i;
                }
            }

            // nowCurrentResolutionIndex follows the window size in the same way and stays
            // unchanged when no option matches.
            if (resolutions[i].width == Screen.width)
            {
                if (resolutions[i].height == Screen.height)
                {
                    nowCurrentResolutionIndex = i;
                }
            }
        }

        resolutionDropdownMax = options.Count - 1;

        //將解析度讀入下拉選單
        resolutionDropdown.AddOptions(options);

        //重新整理下拉選單文字
        resolutionDropdown.RefreshShownValue();
        
    }

    /// <summary>
    /// 設定總體音量
    /// </summary>
    /// <param name="volume">體音量(0.0f~1.0f)</param>
    public void SetAllVolume(float volume)
    {
        // The bus takes the argument while the slider's value is saved; the two are equal when
        // called from the slider listener or LoadSettings.
        masterBus.setVolume(volume);
        
        PlayerPrefs.SetFloat(SaveManager.Volume_AllVolumeName, Slider_All.value);

        Volume_All = Slider_All.value;
    }


    /// <summary>
    /// 設定背景音樂音量
    /// </summary>
    /// <param name="volume">背景音樂音量(0.0f~1.0f)</param>
    public void SetGameVolume(float volume)
    {
        BGMBus.setVolume(volume);
        PlayerPrefs.SetFloat(SaveManager.Volume_GameVolumeName, Slider_Game.value);
    }

    /// <summary>
    /// 設定音效音量
    /// </summary>
    /// <param name="volume">音效音量(0.0f~1.0f)</param>
    public void SetEffectVolume(float volume)
    {
        SetEffectVolumeAndCheckSound(volume);
    }

    /// <summary>
    /// With isCheck, a preview of the effect sound plays. A new preview starts only after the
    /// previous one has stopped, so dragging the slider does not stack previews. LoadSettings
    /// passes false to stay silent at startup.
    /// </summary>
    public void SetEffectVolumeAndCheckSound(float volume,bool isCheck = true)
    {
        if (isCheck)
        {
            var p = PLAYBACK_STATE.STOPPED;
            lastSoundEffectCheck.getPlaybackState(out p);
            if (p == PLAYBACK_STATE.STOPPED)
            {
                lastSoundEffectCheck = AudioManager.Instance.PlayOneShotUI(soundEffectCheck, Vector3.zero);
            }
        }

        effectBus.setVolume(volume);
        PlayerPrefs.SetFloat(SaveManager.Volume_EffectVolumeName, Slider_Effect.value);
    }

    /// <summary>
    /// 設定配音音量
    /// </summary>
    /// <param name="volume">音效音量(0.0f~1.0f)</param>
    public void SetVoiceVolume(float volume)
    {
        SetVoiceValumeAndCheckSound(volume);
        
    }

    /// <summary>
    /// Voice counterpart of SetEffectVolumeAndCheckSound, with its own preview instance.
    /// </summary>
    public void SetVoiceValumeAndCheckSound(float volume, bool isCheck = true)
    {
        if (isCheck)
        {
            var p = PLAYBACK_STATE.STOPPED;
            lastSoundVoiceCheck.getPlaybackState(out p);
            if (p == PLAYBACK_STATE.STOPPED)
            {
                lastSoundVoiceCheck = AudioManager.Instance.PlayOneShotUI(soundVoiceCheck, Vector3.zero);
            }
        }

        voiceBus.setVolume(volume);
        PlayerPrefs.SetFloat(SaveManager.Volume_VoiceVolumeName, Slider_Voice.value);
    }

    /// <summary>
    /// 設定是否全螢幕
    /// </summary>
    /// <param name="isFullscreen">是否全螢幕</param>
    public void SetFullscreen(bool isFullscreen)
    {

        // Plays the UI close sound only after startup and only when switching to windowed.
        if (IsInit && isFullscreen == false)
        {
            AudioManager.Instance.PlayOneShotUI(soundClose, Vector3.zero);
        }

        // Raised while the dropdown is rebuilt and re-set below, so SetResolution ignores the
        // onValueChanged that this triggers.
        isLoadingFullScreen = true;
        if (isFullscreen)
        {
            Screen.fullScreenMode = FullScreenMode.FullScreenWindow;
            
            // Fullscreen reapplies the chosen resolution while the list still holds it; windowed
            // keeps the current size.
            if (nowCurrentResolutionIndex < resolutions.Count)
            {
                Resolution resolution = resolutions[nowCurrentResolutionIndex];
                Screen.SetResolution(resolution.width, resolution.height,true);
            }
        }
        else
        {
            Screen.fullScreenMode = FullScreenMode.Windowed;
        }
        
        // Persists fullscreenTogger.isOn rather than the isFullscreen argument.
        PlayerPrefs.SetInt(SaveManager.Setting_FullscreenPreferenceName, Convert.ToInt32(fullscreenTogger.isOn));

        //顯示模式切換後，重新讀取解析度。不然選項數量不會更新
        UpdateResolutions();

        //設定解析度
        resolutionDropdown.value = nowCurrentResolutionIndex;

        isLoadingFullScreen = false;
    }

    /// <summary>
    /// 設定解析度
    /// </summary>
    /// <param name="resolutionIndex">解析度選項</param>
    public void SetResolution(int resolutionIndex)
    {
        // Ignored while SetFullscreen is rebuilding the dropdown.
        if (isLoadingFullScreen)
            return;

        if (IsInit)
        {
            AudioManager.Instance.PlayOneShotUI(soundOpen, Vector3.zero);
        }

        // Clamps into the list: index 7 with 5 options becomes 4, and -1 becomes 0.
        if (resolutionIndex >= resolutions.Count)
            resolutionIndex = resolutions.Count - 1;
        if (resolutionIndex < 0)
            resolutionIndex = 0;
        nowCurrentResolutionIndex = resolutionIndex;

        Resolution resolution = resolutions[nowCurrentResolutionIndex];
        // Screen.SetResolution is called only when the size actually changes, and it keeps the
        // current fullscreen mode.
        if (Screen.width != resolution.width || Screen.height != resolution.height)
        {
            Screen.SetResolution(resolution.width, resolution.height, Screen.fullScreenMode);
        }
        
        // Saves the dropdown's value, not the clamped index.
        PlayerPrefs.SetInt(SaveManager.Setting_ResolutionPreferenceName, resolutionDropdown.value);
    }

    private void SetLanguage(int index)
    {
        // Dropdown positions match AvailableLocales because InitializeCompleted builds the options
        // in that order.
        LocalizationSettings.SelectedLocale = LocalizationSettings.AvailableLocales.Locales[index];
    }


    private void LocalizationSettings_SelectedLocaleChanged(Locale locale)
    {
        // Keeps the dropdown in step when the locale changes elsewhere. SetValueWithoutNotify
        // avoids calling SetLanguage back, and IndexOf yields -1 for a locale that is not listed.
        var selected = LocalizationSettings.AvailableLocales.Locales.IndexOf(locale);
        //指定目前選項
        languageDropdown.SetValueWithoutNotify(selected);
    }


    /// <summary>
    /// Pushes control values to the engine. Fullscreen and resolution are applied only when never
    /// saved; then the frame rate comes from GameData.FPS, and all four volumes are set without
    /// previews.
    /// </summary>
    public void LoadSettings()
    {
        if (!PlayerPrefs.HasKey(SaveManager.Setting_FullscreenPreferenceName))
        {
            SetFullscreen(fullscreenTogger.isOn);
        }

        if (!PlayerPrefs.HasKey(SaveManager.Setting_ResolutionPreferenceName))
        {
            SetResolution(resolutionDropdown.value);
        }
        switch (GameData.FPS)
        {
            case 30:
                SetFPS30(true);
                break;
            case 60:
                SetFPS60(true);
                break;
            case 120:
                SetFPS120(true);
                break;
        }

        SetAllVolume(Slider_All.value);
        SetGameVolume(Slider_Game.value);
        SetEffectVolumeAndCheckSound(Slider_Effect.value,false);
        SetVoiceValumeAndCheckSound(Slider_Voice.value, false);
    }

    private void InitializeCompleted(AsyncOperationHandle obj)
    {
        //填語系名稱
        List<string> options = new List<string>();
        //目前所在語言
        int selected = 0;

        List<Locale> allLocales = LocalizationSettings.AvailableLocales.Locales;
        for (int i = 0; i < allLocales.Count; i++)
        {
            var locale = allLocales[i];

            // selected stays 0 when no locale matches the current one.
            if (LocalizationSettings.SelectedLocale == locale)
                selected = i;

            string displayName;

            // Traditional and Simplified Chinese get fixed labels. Other locales show their
            // culture's native name, or the locale's own text when they have no CultureInfo.
            switch (allLocales[i].Identifier.CultureInfo?.Name)
            {
                case "zh-TW":
                    displayName = "繁體中文";
                    break;
                case "zh":
                    displayName = "简体中文";
                    break;
                default:
                    displayName = (allLocales[i].Identifier.CultureInfo == null)
                            ? locale.ToString()
                            : allLocales[i].Identifier.CultureInfo.NativeName;
                    break;
            }

            Debug.Log(string.Format("Locale: {0} , DisplayName: {1}", allLocales[i].Identifier.CultureInfo?.Name,displayName));


            options.Add(displayName);
        }
        // With no locales, a disabled placeholder keeps the dropdown from being empty.
        if (options.Count == 0)
        {
            options.Add("No Locales Available");
            languageDropdown.interactable = false;
        }
        else
        {
            languageDropdown.interactable = true;
        }

        languageDropdown.ClearOptions();
        languageDropdown.AddOptions(options);
        languageDropdown.SetValueWithoutNotify(selected);

        // Subscribed on every completion, removed in OnDestroy; repeated calls add duplicate handlers.
        LocalizationSettings.SelectedLocaleChanged += LocalizationSettings_SelectedLocaleChanged;

    }

    public void OnDestroy()
    {
        LocalizationSettings.SelectedLocaleChanged -= LocalizationSettings_SelectedLocaleChanged;
    }

    /// <summary>
    /// True while either dropdown's list is open.
    /// </summary>
    public bool isExpanded
    {
        get
        {
            bool isExpanded = false;
            
            isExpanded |= resolutionDropdown.IsExpanded ? true  : false;
            isExpanded |= languageDropdown.IsExpanded ? true : false;
            
            return isExpanded;
        }
        
    }

    public void CloseExpanded()
    {
        if (resolutionDropdown.IsExpanded)
            resolutionDropdown.Hide();
        if (languageDropdown.IsExpanded)
            languageDropdown.Hide();
    }

    /// <summary>
    /// A UICancel press first closes any open dropdown list. Only a press with no list open
    /// triggers the close button, which hides the panel and saves.
    /// </summary>
    public void Update()
    {
        if (btnClose != null)
        {
            if (ControllerManager.player.GetButtonDown("UICancel"))
            {
                //如果有選項呈現出來
                if (isExpanded)
                {
                    //關閉清單
                    CloseExpanded();
                    return;
                }

                btnClose.onClick.Invoke();
            }
        }
    }

    /// <summary>
    /// Showing reactivates the panel and runs Init, then clears and re-selects the language
    /// dropdown. Clearing first matters because EventSystem ignores selecting an object that is
    /// already selected.
    /// </summary>
    public void OnSetting(bool _isShow)
    {
        if (_isShow)
        {
            gameObject.SetActive(true);
            Init();
            EventSystem.current.SetSelectedGameObject(null);
            EventSystem.current.SetSelectedGameObject(languageDropdown.gameObject);
        }
        else
        {
            gameObject.SetActive(false);
            // ClosedNeedToOpen, when assigned, is reactivated as the panel closes.
            if (ClosedNeedToOpen != null)
                ClosedNeedToOpen.SetActive(true);
            EventSystem.current.SetSelectedGameObject(null);
        }
    }

    public void Save()
    {
    }


    /// <summary>
    /// Last preview instances; a new preview waits until the previous one has stopped.
    /// </summary>
    private EventInstance lastSoundEffectCheck;
    private EventInstance lastSoundVoiceCheck;
    /// <summary>
    /// True only while SetFullscreen runs.
    /// </summary>
    private bool isLoadingFullScreen;
}
