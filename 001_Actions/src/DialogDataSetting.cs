/*
 * Defines the serializable dialog data (lines, the five character slots on each line, character
 * names and per-language fonts) and a ScriptableObject that stores and looks them up. Dialogs are
 * found by title type, either as the enum or as its member name; names are found by character
 * type. Each lookup scans its list, returns the first match and logs an error when none exists.
 * The Create helpers append a blank entry for each enum value, or each available locale, not yet
 * present, and ResetAllSort reorders dialogs into enum order.
 */
using System;
using System.Collections.Generic;
using FMODUnity;
using TMPro;
using UnityEngine;

[System.Serializable]
public class DialogGroupCharaterData
{
    public CHARACTER_TYPE charater;
    public bool isShow;
    public CHARACTER_ACTION_TYPE Emote;

    public DialogGroupCharaterData()
    {
        charater = CHARACTER_TYPE.Null;
        isShow = false;
        Emote = CHARACTER_ACTION_TYPE.Normal;
    }
}
[System.Serializable]
public class DialogGroupData
{
    public int CGActionID = -1;
    public int CGNextActionID = -1;
    public CHARACTER_TYPE originalName;
    public string originalString;
    public EventReference sound;
    public Sprite spriteItem;
    public bool isNeedCGAction;
    public bool isNeedCGNextAction;
    public DialogGroupCharaterData charater00;
    public DialogGroupCharaterData charater01;
    public DialogGroupCharaterData charater02;
    public DialogGroupCharaterData charater03;
    public DialogGroupCharaterData charater04;

    /// <summary>
    /// All five slots are created non-null, so a line built with this constructor can be read
    /// through charater00 to charater04 without null checks.
    /// </summary>
    public DialogGroupData()
    {
        originalName = CHARACTER_TYPE.Null;
        originalString = string.Empty;
        spriteItem = null;
        charater00 = new DialogGroupCharaterData();
        charater01 = new DialogGroupCharaterData();
        charater02 = new DialogGroupCharaterData();
        charater03 = new DialogGroupCharaterData();
        charater04 = new DialogGroupCharaterData();
    }
}
/// <summary>
/// One dialog keyed by dialogTitleType; CreateAll never generates the Null default, so a Null title
/// only appears on entries added by other means.
/// </summary>
[System.Serializable]
public class CharacterDialogData
{
    public DIALOG_TITLE_TYPE dialogTitleType = DIALOG_TITLE_TYPE.Null;
    public CG_TYPE CGType;
    public List<DialogGroupData> dialogDatas = new List<DialogGroupData>();
}

[Serializable]
public class NameDialogData
{
    public CHARACTER_TYPE characterType;
    public string name;
    public Color nameColor;
}

/// <summary>
/// Maps a locale culture name, as written by createMappings, to the TextMeshPro font for that
/// language; LanguageFontMapping below does the same for legacy Text fonts.
/// </summary>
[Serializable]
public class LanguageTMPFontMapping
{
    public string language;
    public TMP_FontAsset font;
}

[Serializable]
public class LanguageFontMapping
{
    public string language;
    public Font font;
}

[CreateAssetMenu(menuName = "ScriptableObjects/DialogDataSetting")]
public class DialogDataSetting : ScriptableObject
{

    /// <summary>
    /// Both lists are serialized but private and are read through getters that return array copies,
    /// so replacing array elements leaves the lists unchanged, though the entry objects are shared.
    /// </summary>
    [SerializeField]
    private List<NameDialogData> nameDatas = new List<NameDialogData>();
    [SerializeField]
    private List<CharacterDialogData> dialogDatas = new List<CharacterDialogData>();

    public List<LanguageTMPFontMapping> TMPMappings = new List<LanguageTMPFontMapping>();
    public List<LanguageFontMapping> FontMappings = new List<LanguageFontMapping>();
    public NameDialogData[] GetNameDialogDatas()
    {
        return nameDatas.ToArray();
    }
    public CharacterDialogData[] GetCharacterDialogDatas()
    {
        return dialogDatas.ToArray();
    }
    /// <summary>
    /// Matches on the enum member name, so the string must equal it exactly, case included; an
    /// unknown string logs an error and returns null.
    /// </summary>
    public CharacterDialogData GetDialogData(string _dialogTitleType)
    {
        for (int i = 0; i < dialogDatas.Count; i++)
        {
            if (dialogDatas[i].dialogTitleType.ToString() == _dialogTitleType)
            {
                return dialogDatas[i];
            }
        }
        Debug.LogError(string.Format("DialogDataSetting.cs GetDialogData Error : {0}", (_dialogTitleType).ToString()));
        return null;
    }
    public CharacterDialogData GetDialogData(DIALOG_TITLE_TYPE _dialogTitleType)
    {
        for (int i = 0; i < dialogDatas.Count; i++)
        {
            if (dialogDatas[i].dialogTitleType == _dialogTitleType)
            {
                return dialogDatas[i];
            }
        }
        Debug.LogError(string.Format("DialogDataSetting.cs GetDialogData Error : {0}", (_dialogTitleType).ToString()));
        return null;
    }
    public NameDialogData GetNameDialogData(CHARACTER_TYPE _characterType)
    {
        for (int i = 0; i < nameDatas.Count; i++)
        {
            if (nameDatas[i].characterType == _characterType)
            {
                return nameDatas[i];
            }
        }
        Debug.LogError(string.Format("DialogDataSetting.cs GetNameDialogData Error : {0}", _characterType.ToString()));
        return null;
    }
    /// <summary>
    /// Returns an empty string rather than null when no entry exists; entries added by
    /// CreateAllName start with a null name until filled in.
    /// </summary>
    public string GetCharacterName(CHARACTER_TYPE _characterType)
    {
        for (int i = 0; i < nameDatas.Count; i++)
        {
            if (nameDatas[i].characterType == _characterType)
            {
                return nameDatas[i].name;
            }
        }
        Debug.LogError(string.Format("DialogDataSetting.cs GetCharacterName Error : {0}", _characterType.ToString()));
        return "";
    }
    /// <summary>
    /// For each enum value in turn it finds the first entry at or after lastIndex with that title
    /// and swaps it into lastIndex. Example: titles [B, A, C] with enum order A, B, C; A is found
    /// at index 1 and swapped to 0, giving [A, B, C], then B and C swap with themselves. A second
    /// entry with the same title is left after the sorted block.
    /// </summary>
    public void ResetAllSort()
    {
        int lastIndex = 0;
        foreach (DIALOG_TITLE_TYPE level in System.Enum.GetValues(typeof(DIALOG_TITLE_TYPE)))
        {
            for (int i = lastIndex; i < dialogDatas.Count; i++)
            {
                if (dialogDatas[i].dialogTitleType == level)
                {
                    CharacterDialogData tt = dialogDatas[lastIndex];
                    dialogDatas[lastIndex] = dialogDatas[i];
                    dialogDatas[i] = tt;
                    lastIndex++;
                    break;
                }
            }
        }
        SaveAsset();
    }
    /// <summary>
    /// Only appends, keeping existing entries and their order, so new titles land at the end until
    /// ResetAllSort runs.
    /// </summary>
    public void CreateAll()
    {
        foreach (DIALOG_TITLE_TYPE level in System.Enum.GetValues(typeof(DIALOG_TITLE_TYPE)))
        {
            if (level == DIALOG_TITLE_TYPE.Null) continue;
            bool have = false;
            for (int i = 0; i < dialogDatas.Count; i++)
            {
                if (dialogDatas[i].dialogTitleType == level)
                {
                    have = true;
                    break;
                }
            }
            if (!have)
            {
                CharacterDialogData aaa = new CharacterDialogData();
                aaa.dialogTitleType = level;
                dialogDatas.Add(aaa);
            }
        }
        SaveAsset();
    }
    public void CreateAllName()
    {
        foreach (CHARACTER_TYPE level in System.Enum.GetValues(typeof(CHARACTER_TYPE)))
        {
            if (level == CHARACTER_TYPE.Null) continue;
            bool have = false;
            for (int i = 0; i < nameDatas.Count; i++)
            {
                if (nameDatas[i].characterType == level)
                {
                    have = true;
                    break;
                }
            }
            if (!have)
            {
                NameDialogData aaa = new NameDialogData();
                aaa.characterType = level;
                nameDatas.Add(aaa);
            }
        }
        SaveAsset();
    }

    /// <summary>
    /// Reads the locales available to the Localization settings and adds a mapping with no font for
    /// each culture name missing from either list; existing mappings, including ones for locales no
    /// longer available, are kept.
    /// </summary>
    public void createMappings()
    {
        var locales = UnityEngine.Localization.Settings.LocalizationSettings.AvailableLocales.Locales;
        bool findValue = false;
        for (int i = 0; i < locales.Count; i++)
        {
            findValue = false;
            // The inner scan does not break on a match and only sets findValue, so any number of
            // existing mappings for a locale just means nothing is added.
            for (int j = 0; j < TMPMappings.Count; j++)
            {
                if (TMPMappings[j].language == locales[i].Identifier.CultureInfo.Name)
                {
                    findValue = true;
                }
            }
            if (!findValue)
            {
                LanguageTMPFontMapping setts = new LanguageTMPFontMapping();
                setts.language = locales[i].Identifier.CultureInfo.Name;
                TMPMappings.Add(setts);
            }
        }

        findValue = false;
        for (int i = 0; i < locales.Count; i++)
        {
            findValue = false;
            for (int j = 0; j < FontMappings.Count; j++)
            {
                if (FontMappings[j].language == locales[i].Identifier.CultureInfo.Name)
                {
                    findValue = true;
                }
            }
            if (!findValue)
            {
                LanguageFontMapping setts = new LanguageFontMapping();
                setts.language = locales[i].Identifier.CultureInfo.Name;
                FontMappings.Add(setts);
            }
        }
        SaveAsset();
    }

    #region Save

    public void SaveAsset()
    {
    }
    #endregion
}
