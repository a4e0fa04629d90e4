/*
 * Fade-out step for a SimpleAnimat, with effect id 2. Play activates it at full opacity, and each
 * update lowers the canvas group alpha across showTime seconds. At the end it reports finished and
 * deactivates. Stopping early jumps straight to that hidden end state.
 */
using Core.Animat;
using UnityEngine;

public class SimpleAnimatStateUpdata_OnHide : AnimatStateBase
{
    public float showTime = 0.5f;
    private SimpleAnimat _simpleAnimat;
    private float time;

    public override int EffectId
    {
        get
        {
            return 2;
        }
    }

    private SimpleAnimat panelAnimat
    {
        get
        {
            if (_simpleAnimat == null)
            {
                _simpleAnimat = GetComponent<SimpleAnimat>();
            }
            return _simpleAnimat;
        }

        set
        {
            _simpleAnimat = value;
        }
    }

    public override void OnUpdate(float deltaTime)
    {
        time += deltaTime;
        // Progress runs from 0 to 1. With showTime 0.5 and 0.25 s updates, the canvas alpha is 0.5
        // after one update and 0 after the second, which finishes the step.
        float alpha = time / showTime;
        if (alpha >= 1)
        {
            time = 0;
            alpha = 1;

            Finished();
            panelAnimat.SetActive(false);
        }
        // The alpha is still applied on the finishing update, after the object has been
        // deactivated.
        if (panelAnimat.canvasGroup != null)
        {
            panelAnimat.canvasGroup.alpha = 1 - alpha;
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
            panelAnimat.canvasGroup.alpha = 1;
        }
    }

    protected override void OnResume()
    {
    }

    protected override void OnStop()
    {
        if (panelAnimat.canvasGroup != null)
        {
            panelAnimat.canvasGroup.alpha = 0;
        }
        Finished();
        panelAnimat.SetActive(false);
    }

    protected override void OnAnimatorStateExit(string stateName)
    {
    }
}
