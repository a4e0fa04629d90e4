/*
 * Instant hide step for a SimpleAnimat, with effect id 3. On play it makes the canvas group fully
 * transparent, reports finished and deactivates the animat, and its other callbacks do nothing.
 * The SimpleAnimat on the same object is looked up on first use and cached.
 */
using Core.Animat;

public class SimpleAnimatStateUpdata_Hide : AnimatStateBase
{
    private SimpleAnimat _simpleAnimat;

    public override int EffectId
    {
        get
        {
            return 3;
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
    }

    protected override void OnPause()
    {
    }

    protected override void OnPlay()
    {
        if (panelAnimat.canvasGroup != null)
        {
            panelAnimat.canvasGroup.alpha = 0;
        }
        Finished();
        panelAnimat.SetActive(false);
    }

    protected override void OnResume()
    {
    }

    protected override void OnStop()
    {
    }

    protected override void OnAnimatorStateExit(string stateName)
    {
    }
}
