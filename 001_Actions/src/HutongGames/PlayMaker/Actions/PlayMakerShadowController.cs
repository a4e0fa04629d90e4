/*
 * Writes two FSM float values into the owner's SpriteRenderer material as the shader properties
 * _RightShadowMask and _LeftShadowMask. OnEnter looks up and keeps the renderer, applies the
 * values once and finishes. OnEnter and OnUpdate share UpdateShadowMask for the write.
 */
using UnityEngine;
using HutongGames.PlayMaker;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("ShadowController")]
    [Tooltip("控制左右遮罩，從FSM Float變數讀取數值並套用到材質")]
    public class PlayMakerShadowController : FsmStateAction
    {
        [Tooltip("右邊開始往左延伸的遮罩，最大10")]
        public FsmFloat RightShadowMask;
        [Tooltip("左邊開始往右延伸的遮罩，最大10")]
        public FsmFloat LeftShadowMask;

        private SpriteRenderer spriteRenderer;

        public override void Reset()
        {
            // Both masks start at 0, converted implicitly to FsmFloat.
            RightShadowMask = 0;
            LeftShadowMask = 0;
        }

        public override void OnEnter()
        {
            // 快取 SpriteRenderer 元件以提升效能
            if (spriteRenderer == null)
            {
                spriteRenderer = Owner.GetComponent<SpriteRenderer>();
            }
            
            UpdateShadowMask();
            Finish();
        }

        public override void OnUpdate()
        {
            UpdateShadowMask();
        }

        private void UpdateShadowMask()
        {
            // Reading material gives this renderer its own material instance, so the values change
            // only this sprite. With no SpriteRenderer on the owner, nothing is written.
            if (spriteRenderer != null && spriteRenderer.material != null)
            {
                // 將浮點數值傳遞給 Shader
                spriteRenderer.material.SetFloat("_RightShadowMask", RightShadowMask.Value);
                spriteRenderer.material.SetFloat("_LeftShadowMask", LeftShadowMask.Value);
            }
        }
    }
}
