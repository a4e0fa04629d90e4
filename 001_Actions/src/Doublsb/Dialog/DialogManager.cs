using System.Collections.Generic;
using Doublsb.Dialog.Reader;
using UnityEngine;
using UnityEngine.UI;

namespace Doublsb.Dialog
{
    /// <summary>
    /// Plays the lines of one dialogue in order: the speaker's name and colour, the text printed by
    /// the DialogPrinter, the five character slots, the item image, the CG with its action and the
    /// line's voice. UISubmit completes a line that is still printing, else goes to the next line
    /// once SetCanNext is on; in auto-run the next line comes autoNextDelay seconds after the text
    /// and the voice have ended.
    /// </summary>
    public class DialogManager : MonoBehaviour
    {
        public const string SubmitAction = "UISubmit";

        public Text nameText;
        public GameObject nameBox;
        public DialogPrinter printer;
        public Image itemImage;
        /// <summary>One group per slot, charater00 to charater04 of a line.</summary>
        public CharactersGroup[] charactersGroups = new CharactersGroup[5];
        public CGDialogGroup cGDialogGroup;
        public float autoNextDelay = 1f;
        /// <summary>How often, in seconds, auto-run asks whether the voice is still playing.</summary>
        public float voiceCheckInterval = 0.2f;

        private List<DialogData> dialogs = new List<DialogData>();
        private int index = -1;
        private bool canNext;
        private bool isAutoRun;
        private bool hasVoice;
        private float autoTimer;
        private float voiceCheckTimer;
        private int session;

        public bool isPlaying
        {
            get { return index >= 0 && index < dialogs.Count; }
        }

        public int lineIndex
        {
            get { return index; }
        }

        /// <summary>
        /// Resets for a new dialogue: no lines, input off, voice stopped, slots, item and texts
        /// cleared. A dialogue still running is dropped without its callback.
        /// </summary>
        public void Init()
        {
            session++;
            StopVoice();
            dialogs = new List<DialogData>();
            index = -1;
            canNext = false;
            isAutoRun = false;
            autoTimer = 0f;
            foreach (CharactersGroup group in charactersGroups)
            {
                if (group != null)
                {
                    group.CloseAll();
                }
            }
            SetItem(null);
            SetName(CHARACTER_TYPE.Null);
            if (printer != null)
            {
                printer.Clear();
            }
        }

        public void Show(List<DialogData> _dialogs, bool _isAutoRun)
        {
            dialogs = new List<DialogData>(_dialogs);
            isAutoRun = _isAutoRun;
            index = 0;
            if (dialogs.Count == 0)
            {
                index = -1;
                return;
            }
            ShowLine();
        }

        public void SetCanNext(bool _canNext)
        {
            canNext = _canNext;
        }

        private void Update()
        {
            if (!isPlaying)
            {
                return;
            }
            bool printing = printer != null && printer.isPrinting;
            if (ControllerManager.player != null && ControllerManager.player.GetButtonDown(SubmitAction))
            {
                if (printing)
                {
                    if (dialogs[index].isSkippable)
                    {
                        printer.Complete();
                    }
                }
                else if (canNext)
                {
                    Next();
                }
                return;
            }
            if (isAutoRun && canNext && !printing)
            {
                if (hasVoice)
                {
                    voiceCheckTimer += Time.unscaledDeltaTime;
                    if (voiceCheckTimer < voiceCheckInterval)
                    {
                        return;
                    }
                    voiceCheckTimer = 0f;
                    hasVoice = AudioManager.Instance != null && AudioManager.Instance.CheckDialogSoundIsPlaying();
                    return;
                }
                autoTimer += Time.unscaledDeltaTime;
                if (autoTimer >= autoNextDelay)
                {
                    Next();
                }
            }
        }

        /// <summary>
        /// Leaves the current line (its voice stops), runs its callback, then shows the next line.
        /// A callback that starts a new dialogue takes over and the old one goes no further.
        /// </summary>
        private void Next()
        {
            DialogData line = dialogs[index];
            StopVoice();
            index++;
            if (index >= dialogs.Count)
            {
                index = dialogs.Count;
            }
            int mySession = session;
            if (line.Callback != null)
            {
                line.Callback();
            }
            if (mySession == session && isPlaying)
            {
                ShowLine();
            }
        }

        private void ShowLine()
        {
            DialogData line = dialogs[index];
            DialogGroupData data = line.Data;
            autoTimer = 0f;
            voiceCheckTimer = 0f;

            SetName(data.originalName);
            DialogGroupCharaterData[] slots = { data.charater00, data.charater01, data.charater02, data.charater03, data.charater04 };
            for (int i = 0; i < charactersGroups.Length && i < slots.Length; i++)
            {
                CharactersGroup group = charactersGroups[i];
                if (group == null)
                {
                    continue;
                }
                if (slots[i] == null || slots[i].charater == CHARACTER_TYPE.Null)
                {
                    group.CloseAll();
                }
                else
                {
                    group.SetCharacter(slots[i].charater, slots[i].Emote, slots[i].isShow);
                }
            }
            SetItem(data.spriteItem);

            if (cGDialogGroup != null && line.CGType != CG_TYPE.Null)
            {
                cGDialogGroup.Show(line.CGType);
                cGDialogGroup.PlayAction(data.isNeedCGAction, data.CGActionID, data.isNeedCGNextAction, data.CGNextActionID);
            }

            hasVoice = false;
            if (!data.sound.IsNull && AudioManager.Instance != null)
            {
                AudioManager.Instance.PlayDialogSound(data.sound, transform.position);
                hasVoice = true;
            }

            if (printer != null)
            {
                printer.Print(data.originalString);
            }
        }

        private void SetName(CHARACTER_TYPE speaker)
        {
            bool hasName = speaker != CHARACTER_TYPE.Null;
            if (nameBox != null)
            {
                nameBox.SetActive(hasName);
            }
            if (nameText == null)
            {
                return;
            }
            nameText.text = string.Empty;
            if (!hasName || GameData.dialogDataSetting == null)
            {
                return;
            }
            NameDialogData nameData = GameData.dialogDataSetting.GetNameDialogData(speaker);
            if (nameData != null)
            {
                nameText.text = nameData.name;
                nameText.color = nameData.nameColor;
            }
        }

        private void SetItem(Sprite sprite)
        {
            if (itemImage == null)
            {
                return;
            }
            itemImage.sprite = sprite;
            itemImage.gameObject.SetActive(sprite != null);
        }

        private void StopVoice()
        {
            if (hasVoice && AudioManager.Instance != null)
            {
                AudioManager.Instance.StopDialogSound();
            }
            hasVoice = false;
        }
    }
}
