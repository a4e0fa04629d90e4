/*
 * Builds the hidden bug report panel. Two components on one object share its controls:
 * UniTaskSample gets the preview image, both input fields and both buttons, while DebugPanel gets
 * the same two buttons and a sound event. The panel is hidden only after both components are in
 * place.
 */
using FMODUnity;
using UnityEngine;
using UnityEngine.UI;

public partial class GameScene
{
    public DebugPanel debugPanel;
    public UniTaskSample bugReport;

    /// <summary>The bug report panel: screenshot preview, title and description fields, enter and cancel; hidden at start.</summary>
    partial void BuildDebugPanel()
    {
        GameObject panel = MakeUI("DebugPanel", canvas.transform, 900, 700);
        Image preview = MakeUI("ScreenshotPreview", panel.transform, 480, 270, typeof(Image)).GetComponent<Image>();
        InputField title = MakeUI("BugTitleField", panel.transform, 600, 40, typeof(InputField)).GetComponent<InputField>();
        InputField description = MakeUI("BugDescriptionField", panel.transform, 600, 200, typeof(InputField)).GetComponent<InputField>();
        // With MultiLineSubmit the description wraps over several lines, while the return key
        // submits instead of adding a newline.
        description.lineType = InputField.LineType.MultiLineSubmit;
        Button enter = MakeUI("BugEnterButton", panel.transform, 160, 40, typeof(Image), typeof(Button)).GetComponent<Button>();
        Button cancel = MakeUI("BugCancelButton", panel.transform, 160, 40, typeof(Image), typeof(Button)).GetComponent<Button>();

        // UniTaskSample first: DebugPanel's Awake looks it up. targetCamera stays empty, so Camera.main is used.
        bugReport = panel.AddComponent<UniTaskSample>();
        bugReport.image_ScreenshotPreview = preview;
        bugReport.inputField_Title = title;
        bugReport.inputField_Description = description;
        bugReport.btnEnter = enter;
        bugReport.btnCancel = cancel;

        // The panel is still active, so DebugPanel's Awake runs at this call, before btnEnter,
        // btnCancel and soundFull are assigned; UniTaskSample is already on the object by then.
        debugPanel = panel.AddComponent<DebugPanel>();
        debugPanel.btnEnter = enter;
        debugPanel.btnCancel = cancel;
        debugPanel.soundFull = RuntimeManager.PathToEventReference("event:/UI/Full");
        panel.SetActive(false);
    }
}
