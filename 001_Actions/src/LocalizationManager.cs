using UnityEngine.Localization.Tables;
using UnityEngine;

public static class LocalizationManager
{
    // Get the localized string from the table using English entry name
    public static string GetLocalizedString(StringTable table, string entryName)
    {
        Debug.Log("<color=#0E00FF>Setting Localization</color> : " + entryName + "_Description");
        return table.GetEntry(entryName).GetLocalizedString();
    }
}
