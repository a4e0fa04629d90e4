/*
 * Opens the Steam on-screen gamepad keyboard for a TMP or uGUI input field when it is clicked or
 * selected, only on a Steam Deck with Steam initialized and the overlay enabled. The static
 * s_CurrentRequestor marks whose request is open, because every enabled instance receives the
 * dismissed callback. On a submitted dismissal the text is written into the field and its change
 * and end-edit events fire; then the field is reselected a frame later while the next OnSelect is
 * suppressed so it does not reopen the keyboard.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using TMPro;
using Steamworks;
using System.Collections;

[DisallowMultipleComponent]
public class SteamDeckKeyboardOnFocus : MonoBehaviour, ISelectHandler, IPointerDownHandler
{
    [Header("Input References")]
    public TMP_InputField tmpInput;
    public InputField uguiInput;

    /// <summary>
    /// maxChars is the limit passed to the keyboard; the buffer used to read the text back is one
    /// larger.
    /// </summary>
    [Header("Settings")]
    public uint maxChars = 256;
    public bool respectMultiline = true;

    // 靜態變數：確保同一時間只有一個輸入框能請求鍵盤
    private static SteamDeckKeyboardOnFocus s_CurrentRequestor;

    private Callback<GamepadTextInputDismissed_t> _gamepadTextInputDismissed;
    private bool _ignoreNextSelect = false;
    private bool _isKeyboardOpen = false;

    /// <summary>
    /// Missing references are filled from components on the same GameObject; either or both may
    /// stay null.
    /// </summary>
    void Awake()
    {
        if (tmpInput == null) tmpInput = GetComponent<TMP_InputField>();
        if (uguiInput == null) uguiInput = GetComponent<InputField>();
    }

    /// <summary>
    /// The callback is registered only if Steam is already initialized at enable time; otherwise
    /// this instance never handles a dismissal.
    /// </summary>
    void OnEnable()
    {
        if (SteamManager.Initialized)
        {
            _gamepadTextInputDismissed = Callback<GamepadTextInputDismissed_t>.Create(OnGamepadTextInputDismissed);
        }
    }

    void OnDisable()
    {
        _gamepadTextInputDismissed?.Dispose();
    }

    // 監聽「被點擊」
    public void OnPointerDown(PointerEventData eventData)
    {
        TryOpenKeyboard();
    }

    // 監聽「被選取」 (用於搖桿或手柄切換)
    public void OnSelect(BaseEventData eventData)
    {
        // 如果是由我們自己的視窗關閉事件觸發的 Refocus，則忽略這一次
        if (_ignoreNextSelect)
        {
            _ignoreNextSelect = false;
            return;
        }

        TryOpenKeyboard();
    }

    private void TryOpenKeyboard()
    {
        if (!SteamManager.Initialized) return;

        // 檢查是否在 Steam Deck 上執行
        if (!SteamUtils.IsSteamRunningOnSteamDeck()) return;

        // 沒有開啟疊加層時無法顯示鍵盤
        if (!SteamUtils.IsOverlayEnabled()) return;

        // 如果鍵盤已經開啟，忽略後續請求
        if (_isKeyboardOpen) return;

        // Claim the dismissal before showing the keyboard. While it is open, a click that also
        // fires OnSelect cannot open a second one. A keyboard that fails to show gives the claim
        // back.
        SteamDeckKeyboardOnFocus previous = s_CurrentRequestor;
        s_CurrentRequestor = this;
        _isKeyboardOpen = true;

        string currentText = GetCurrentText();
        bool multiline = IsMultiline();

        EGamepadTextInputLineMode lineMode = (respectMultiline && multiline)
            ? EGamepadTextInputLineMode.k_EGamepadTextInputLineModeMultipleLines
            : EGamepadTextInputLineMode.k_EGamepadTextInputLineModeSingleLine;

        if (!SteamUtils.ShowGamepadTextInput(
            EGamepadTextInputMode.k_EGamepadTextInputModeNormal,
            lineMode,
            GetDescription(),
            maxChars,
            currentText
        ))
        {
            _isKeyboardOpen = false;
            s_CurrentRequestor = previous;
        }
    }

    private void OnGamepadTextInputDismissed(GamepadTextInputDismissed_t cb)
    {
        // 檢查是否為這個組件發起的請求
        if (s_CurrentRequestor != this) return;

        _isKeyboardOpen = false;
        s_CurrentRequestor = null;
        // A cancelled keyboard leaves the text unchanged but still refocuses the field.
        if (cb.m_bSubmitted)
        {
            if (SteamUtils.GetEnteredGamepadTextInput(out string result, maxChars + 1))
            {
                SetCurrentText(result);
            }
        }
        StartCoroutine(RefocusRoutine());
    }

    /// <summary>
    /// The reselect fires OnSelect, which sees _ignoreNextSelect and clears it. With both fields
    /// set, the uGUI field is selected last and keeps focus. If no OnSelect arrives, the
    /// half-second wait clears the flag so later selections open the keyboard again.
    /// </summary>
    private IEnumerator RefocusRoutine()
    {

        _ignoreNextSelect = true;

        yield return null;

        if (tmpInput != null)
            EventSystem.current.SetSelectedGameObject(tmpInput.gameObject);

        if (uguiInput != null)
            EventSystem.current.SetSelectedGameObject(uguiInput.gameObject);

        yield return new WaitForSeconds(0.5f);
        _ignoreNextSelect = false;
    }

    // 輔助方法
    private string GetCurrentText()
    {
        if (tmpInput != null) return tmpInput.text;
        if (uguiInput != null) return uguiInput.text;
        return string.Empty;
    }

    /// <summary>
    /// Text is set without notification and the events are then invoked by hand, so listeners get
    /// one value-changed and one end-edit call with the final text.
    /// </summary>
    private void SetCurrentText(string value)
    {
        if (tmpInput != null)
        {
            tmpInput.SetTextWithoutNotify(value);
            tmpInput.onValueChanged.Invoke(value);
            tmpInput.onEndEdit.Invoke(value);
        }
        if (uguiInput != null)
        {
            uguiInput.SetTextWithoutNotify(value);
            uguiInput.onValueChanged.Invoke(value);
            uguiInput.onEndEdit.Invoke(value);
        }
    }

    private bool IsMultiline()
    {
        if (tmpInput != null) return tmpInput.lineType != TMP_InputField.LineType.SingleLine;
        return uguiInput != null && (uguiInput.lineType == InputField.LineType.MultiLineNewline || uguiInput.lineType == InputField.LineType.MultiLineSubmit);
    }

    /// <summary>
    /// The placeholder text becomes the keyboard's description, falling back to "Input" when there
    /// is no placeholder or it has no text component.
    /// </summary>
    private string GetDescription()
    {
        if (tmpInput != null && tmpInput.placeholder != null)
        {
            var txt = tmpInput.placeholder.GetComponent<TMP_Text>();
            return txt != null ? txt.text : "Input";
        }
        if (uguiInput != null && uguiInput.placeholder != null)
        {
            var txt = uguiInput.placeholder.GetComponent<Text>();
            return txt != null ? txt.text : "Input";
        }
        return "Input";
    }
}
