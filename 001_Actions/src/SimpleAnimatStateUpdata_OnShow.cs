/*
 * Fade-in step for a SimpleAnimat, with effect id 0. Play activates it fully transparent, and each
 * update raises the canvas group alpha across showTime seconds. It reports finished at full
 * opacity and leaves the object active. Stopping early snaps the alpha to 1 and finishes.
 */
using Core.Animat;
using UnityEngine;

public class SimpleAnimatStateUpdata_OnShow : AnimatStateBase
{
    public float showTime = 0.5f;
    private SimpleAnimat _panelAnimat;
    private float time;

    public override int EffectId
    {
        get
        {
            return 0;
        }
    }

    private SimpleAnimat panelAnimat
    {
        get
        {
            if (_panelAnimat == null)
            {
                _panelAnimat = GetComponent<SimpleAnimat>();
            }
            return _panelAnimat;
        }

        set
        {
            _panelAnimat = value;
        }
    }

    public override void OnUpdate(float deltaTime)
    {
        time += deltaTime;
        // With showTime 0.5 and 0.25 s updates, alpha is 0.5 after one update and 1 after the
        // second. That second update finishes the step and resets time for a later replay.
        float alpha = time / showTime;
        if (alpha >= 1)
        {
            time = 0;
            alpha = 1;

            Finished();
        }
        if (panelAnimat.canvasGroup != null)
        {
            panelAnimat.canvasGroup.alpha = alpha;
        }
    }

    protected override void OnPause()
    {
    }

    protected override void OnPlay()
    {
        panelAnimat.SetActive(true);
        time = 0;
        if (panelAnimat.canvasGroup != null)
        {
            panelAnimat.canvasGroup.alpha = 0;
        }
    }

    protected override void OnResume()
    {
    }

    protected override void OnStop()
    {
        if (panelAnimat.canvasGroup != null)
        {
            panelAnimat.canvasGroup.alpha = 1;
        }
        Finished();
    }

    protected override void OnAnimatorStateExit(string stateName)
    {
    }
}
