/*
 * Records one Steam stat through SteamStatsManager.Instance.RecordStat, passing statID, the int
 * value and statOp, then finishes in the same frame. By the tooltips, Add with value 1 turns a
 * stat of 5 into 6, and Max with 3 leaves it at 5.
 */
using HutongGames.PlayMaker;
using UnityEngine;
using UnityEngine.UI;
using Rewired;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("Steam")]
    [Tooltip("Steam Stats Set")]
    public class PlayMakerSteamStatsSet : FsmStateAction
    {
        [Tooltip("選擇要操作的 Steam 統計項目 (對應 STEAM_STAT_ID)。")]
        public SteamStatsManager.STEAM_STAT_ID statID;

        [Tooltip("設定更新的方式：\n" +
                 "- Add: 累加 (原值 + Value)\n" +
                 "- Set: 直接覆蓋 (變成 Value)\n" +
                 "- Max: 取最大值 (常用於最高分)\n" +
                 "- Min: 取最小值 (常用於競速時間)")]
        public SteamStatsManager.STEAM_STAT_OP statOp;

        [Tooltip("要套用的數值參數。\n" +
                 "如果 Op 是 Add，填入增加量(例如 1)\n" +
                 "如果 Op 是 Set/Max/Min，填入「目標數值」")]
        public int value;

        public override void Reset()
        {
        }

        public override void OnEnter()
        {
            if (SteamStatsManager.Instance != null)
            {
                // The arguments go in the order id, value, op, which differs from the order the
                // fields are declared in.
                SteamStatsManager.Instance.RecordStat(statID, value, statOp);
            }
            
            Finish();
        }

        public override void OnUpdate()
        {
        }
    }
}
