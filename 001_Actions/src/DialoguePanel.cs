/*
 * Plays one titled dialog. Play builds DialogData entries from the game's dialog settings and
 * hands them to the DialogManager. It then shows the panel and allows advancing once the show
 * animation ends. The static Instance points at the panel that ran Awake most recently.
 */
using Doublsb.Dialog;
using Doublsb.Dialog.Reader;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class DialoguePanel : PanelBase
{
    private UnityEngine.Events.UnityAction onDialogOverCB;
    private Action onOverCB;

    public DialogManager DialogManager;
    private static DialoguePanel _instance;
    public static DialoguePanel Instance
    {
        get
        {
            return _instance;
        }
    }

    protected override void Awake()
    {
        _instance = this;
        base.Awake();
    }

    public override void Init()
    {
        base.Init();
    }

    public DIALOG_TITLE_TYPE testDialogTitle;
    public void Test()
    {
        Play(testDialogTitle, false, true, null, null);
    }

    public void Play(DIALOG_TITLE_TYPE dialogTitle, bool isAntoRun, bool isNeedHide, UnityEngine.Events.UnityAction _onDialogOverCB, Action _onOverCB)
    {
        if (dialogTitle == DIALOG_TITLE_TYPE.Null) return;
        Debug.Log("dialogTitle = " + dialogTitle);
        // Finishing the dialog then hides the panel. onOverCB is read when Hide is called, so it
        // also includes the CG close step appended below, and it runs after the hide animation.
        if (isNeedHide)
        {
            onOverCB = _onOverCB;
            _onDialogOverCB += () => 
            {
                Hide(onOverCB);
            };
        }
        onOverCB += () => 
        {
            if(DialogManager.cGDialogGroup!=null) DialogManager.cGDialogGroup.CloseAll();
        };
        onDialogOverCB = _onDialogOverCB;
        DialogManager.Init();

        dialogTexts.Clear();
        CharacterDialogData dialogList = GameData.dialogDataSetting.GetDialogData(dialogTitle);
        if (dialogList.dialogDatas != null)
        {
            for (int i = 0; i < dialogList.dialogDatas.Count; i++)
            {
                // Only the last entry carries the finish callback, so it fires once, when the
                // final line ends. Every entry takes the list's CG type.
                DialogData temp = new DialogData(dialogList.dialogDatas[i], i == dialogList.dialogDatas.Count - 1 ? onDialogOverCB : null, true);
                temp.CGType = dialogList.CGType;
                dialogTexts.Add(temp);
            }
            DialogManager.Show(dialogTexts, isAntoRun);
        }
        Show(() => 
        {
            DialogManager.SetCanNext(true);
            // A title with no lines never reaches a finishing entry, so the finish callback is
            // called directly here, after the panel is shown.
            if ((dialogList.dialogDatas == null || dialogList.dialogDatas.Count == 0) && onDialogOverCB != null)
            {
                onDialogOverCB();
            }
        });


    }

    private List<DialogData> dialogTexts = new List<DialogData>();
}
