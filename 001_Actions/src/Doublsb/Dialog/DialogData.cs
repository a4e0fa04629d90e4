using UnityEngine.Events;

namespace Doublsb.Dialog
{
    /// <summary>
    /// One line of a dialogue as DialogManager plays it: the line's data from DialogDataSetting, the
    /// callback to run once the line is over, and whether a still-printing line may be completed
    /// at once by the player.
    /// </summary>
    public class DialogData
    {
        public DialogGroupData Data;
        public UnityAction Callback;
        public bool isSkippable;
        public CG_TYPE CGType = CG_TYPE.Null;

        public DialogData(DialogGroupData data, UnityAction callback = null, bool skippable = true)
        {
            Data = data;
            Callback = callback;
            isSkippable = skippable;
        }
    }
}
