/*
 * Instant show step for a SimpleAnimat, with effect id 1. On play it activates the animat, sets
 * the canvas group alpha to 1 when a group exists, and reports finished at once. Update, pause,
 * resume and stop do nothing. The SimpleAnimat is fetched from the same object on first use and
 * cached.
 */
using Core.Animat;

public class SimpleAnimatStateUpdata_Show : AnimatStateBase
{
    private SimpleAnimat _simpleAnimat;

    public override int EffectId
    {
        get
        {
            return 1;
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
        panelAnimat.SetActive(true);
        if (panelAnimat.canvasGroup != null)
        {
            panelAnimat.canvasGroup.alpha = 1;
        }
        Finished();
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
