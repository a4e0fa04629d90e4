/*
 * Creates the Steam manager objects after defining the app's achievement and stat names from two
 * of the game's enums. It then builds a player-name input field with a Deck keyboard helper. The
 * field stays inactive while its text, placeholder and helper are attached. It is activated only
 * at the end, so the components' Awake runs with the field already set up.
 */
using System;
using Steamworks;
using UnityEngine;
using UnityEngine.UI;

public partial class GameScene
{
    public SteamManager steamManager;
    public SteamAchievementsManager steamAchievements;
    public SteamStatsManager steamStats;
    public SteamRichPresence steamRichPresence;
    public SteamInputManager steamInput;
    public InputField steamNameField;
    public SteamDeckKeyboardOnFocus steamKeyboard;

    /// <summary>
    /// The Steam managers (SteamManager first, as its Awake starts Steam for the rest) and a name field
    /// that opens the Deck keyboard. The app's achievements and stats on Steam are the game's enums.
    /// </summary>
    partial void BuildSteam()
    {
        // The names go in the order the enums declare them, one entry per member.
        SteamHost.Define(Enum.GetNames(typeof(ACHIEVEMENT_TYPE)), Enum.GetNames(typeof(SteamStatsManager.STEAM_STAT_ID)));

        steamManager = Make("SteamManager", null, typeof(SteamManager)).GetComponent<SteamManager>();
        steamAchievements = Make("SteamAchievementsManager", null, typeof(SteamAchievementsManager)).GetComponent<SteamAchievementsManager>();
        steamStats = Make("SteamStatsManager", null, typeof(SteamStatsManager)).GetComponent<SteamStatsManager>();
        steamRichPresence = Make("SteamRichPresence", null, typeof(SteamRichPresence)).GetComponent<SteamRichPresence>();
        steamInput = Make("SteamInputManager", null, typeof(SteamInputManager)).GetComponent<SteamInputManager>();

        GameObject field = MakeUI("SteamNameField", canvas.transform, 300, 40);
        field.SetActive(false);
        steamNameField = field.AddComponent<InputField>();
        steamNameField.textComponent = MakeUI("SteamNameText", field.transform, 280, 30, typeof(Text)).GetComponent<Text>();
        Text placeholder = MakeUI("SteamNamePlaceholder", field.transform, 280, 30, typeof(Text)).GetComponent<Text>();
        placeholder.text = "Player name";
        steamNameField.placeholder = placeholder;
        // Field and keyboard share the 16-character cap, so typing on the Deck keyboard allows no
        // more than the field accepts.
        steamNameField.characterLimit = 16;
        steamKeyboard = field.AddComponent<SteamDeckKeyboardOnFocus>();
        steamKeyboard.maxChars = 16;
        field.SetActive(true);
    }
}
