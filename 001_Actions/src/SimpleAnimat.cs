/*
 * Animates a UI panel between shown and hidden states on top of Core.Animat.AnimatBase. Play
 * forwards an ANIMAT_SIMPLE_STATE as an int id, and four state components report the matching id
 * through EffectId; each one plays the Animator state of the same name and calls Finished. Their
 * play and stop paths call SimpleAnimat.SetActive to switch the target and the extra objects on or
 * off. Setting state marks the panel dirty, and the next Update moves transTarget: y goes back to
 * 0 for Show, OnShow and OnHide, and to 6000 for Hide.
 */
using UnityEngine;


/// <summary>
/// Values are the ids passed by Play and returned by EffectId, and their names, through ToString,
/// are also the Animator state names.
/// </summary>
public enum ANIMAT_SIMPLE_STATE
{
    OnShow = 0,
    Show,
    OnHide,
    Hide
}
public class SimpleAnimat : Core.Animat.AnimatBase
{
    [SerializeField]
    private ANIMAT_SIMPLE_STATE _state = ANIMAT_SIMPLE_STATE.Show;
    
    
    public Transform transTarget;
    public CanvasGroup canvasGroup;
    public GameObject[] needCloseObj;

    /// <summary>
    /// Set by the state setter and cleared by Update after one reposition.
    /// </summary>
    private bool isDirty;

    public ANIMAT_SIMPLE_STATE state
    {
        get
        {
            return _state;
        }
        set
        {
            _state = value;
            isDirty = true;
        }
    }

    public Animator animator;

    /// <summary>
    /// When set, SetActive also assigns state (Show or Hide), which leads to a reposition in
    /// Update.
    /// </summary>
    public bool isNeedAtuoState;
    /// <summary>
    /// When set, SetActive toggles transTarget's GameObject, and Update leaves its position alone.
    /// </summary>
    public bool isNeedCloseTransTarget;
    public bool isNeedCloseObj;

    protected override void OnAwake()
    {
        // Goes through the setter, so the first Update centers transTarget.
        state = ANIMAT_SIMPLE_STATE.Show;
    }

    protected override void OnStart()
    {
    }

    public void Play(ANIMAT_SIMPLE_STATE _type, System.Action _cb)
    {
        base.Play((int)_type, _cb);
    }

    void OnEnable()
    {
        // Every enable restarts the Animator at the beginning of the Hide state.
        if (animator != null)
            animator.Play(ANIMAT_SIMPLE_STATE.Hide.ToString(),0,0f);
    }
    public void SetActive(bool isShow)
    {
        // Without transTarget nothing is switched, needCloseObj included.
        if (transTarget == null)
            return;

        // Showing enables the extra objects before the target, and hiding disables the target
        // first.
        if (isShow)
        {
            if(isNeedAtuoState)
                state = ANIMAT_SIMPLE_STATE.Show;

            if (isNeedCloseObj)
            {
                if (needCloseObj != null)
                {
                    for (int i = 0; i < needCloseObj.Length; i++)
                    {
                        needCloseObj[i].SetActive(true);
                    }
                }
            }

            if (isNeedCloseTransTarget)
                transTarget.gameObject.SetActive(true);

        }
        else
        {
            if (isNeedAtuoState)
                state = ANIMAT_SIMPLE_STATE.Hide;

            if (isNeedCloseTransTarget)
                transTarget.gameObject.SetActive(false);

            if (isNeedCloseObj)
            {
                if (needCloseObj != null)
                {
                    for (int i = 0; i < needCloseObj.Length; i++)
                    {
                        needCloseObj[i].SetActive(false);
                    }
                }
            }
        }
    }
    
    public override void Update()
    {
        base.Update();

        // The position is applied once per state change, not every frame.
        if (isDirty)
        {
            switch (state)
            {
                case ANIMAT_SIMPLE_STATE.Show:
                    if (transTarget != null)
                    {
                        //旋轉原點在(0,0) 所以強制置中
                        if (!isNeedCloseTransTarget)
                        {
                            var pos = transTarget.localPosition;
                            pos.y = 0f;
                            transTarget.localPosition = pos;
                        }
                    }

                    break;
                case ANIMAT_SIMPLE_STATE.OnShow:

                    if (transTarget != null)
                    {
                        //旋轉原點在(0,0) 所以強制置中
                        if (!isNeedCloseTransTarget)
                        {
                            var pos = transTarget.localPosition;
                            pos.y = 0f;
                            transTarget.localPosition = pos;
                        }
                    }

                    break;
                case ANIMAT_SIMPLE_STATE.OnHide:
                    if (transTarget != null)
                    {
                        //旋轉原點在(0,0) 所以強制置中
                        if (!isNeedCloseTransTarget)
                        {
                            var pos = transTarget.localPosition;
                            pos.y = 0f;
                            transTarget.localPosition = pos;
                        }
                    }
                    break;
                case ANIMAT_SIMPLE_STATE.Hide:
                    if (transTarget != null)
                    {
                        if (!isNeedCloseTransTarget)
                        { 
                            var pos = transTarget.localPosition;
                            // A hidden target stays active but is moved to y = 6000, unless the
                            // target itself is being deactivated.
                            pos.y = 6000f;
                            transTarget.localPosition = pos;
                        }
                            
                    }
                    
                    break;
            }
            isDirty = false;
        }
    
    }
}

/// <summary>
/// Steady shown state: activates the panel, jumps the Animator to Show and finishes at once.
/// </summary>
public class SimpleAnimatState_Show : Core.Animat.AnimatStateBase
{
    public override int EffectId
    {
        get
        {
            return (int)ANIMAT_SIMPLE_STATE.Show;
        }
    }

    private SimpleAnimat _simpleAnimat;

    /// <summary>
    /// Cached lookup of the SimpleAnimat on the same object; a null cache is refilled on the next
    /// read.
    /// </summary>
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
        panelAnimat.animator.Play(ANIMAT_SIMPLE_STATE.Show.ToString());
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
/// <summary>
/// Show transition: runs until the Animator leaves its OnShow state; stopping early snaps to the
/// Show pose and finishes.
/// </summary>
public class SimpleAnimatState_OnShow : Core.Animat.AnimatStateBase
{
    public override int EffectId
    {
        get
        {
            return (int)ANIMAT_SIMPLE_STATE.OnShow;
        }
    }

    private SimpleAnimat _panelAnimat;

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
    }

    protected override void OnPause()
    {
    }

    protected override void OnPlay()
    {
        panelAnimat.SetActive(true);
        panelAnimat.animator.Play(ANIMAT_SIMPLE_STATE.OnShow.ToString());
    }


    protected override void OnResume()
    {
    }

    protected override void OnStop()
    {
        panelAnimat.animator.Play(ANIMAT_SIMPLE_STATE.Show.ToString());
        Finished();
    }

    protected override void OnAnimatorStateExit(string stateName)
    {
        // Only leaving OnShow ends this state; any other exit is ignored.
        if (stateName == ANIMAT_SIMPLE_STATE.OnShow.ToString())
        {
            Finished();
        }
            
    }
}
/// <summary>
/// Hide transition: when OnHide exits, it finishes and deactivates the panel; when stopped early,
/// it jumps to the Hide pose and does the same at once.
/// </summary>
public class SimpleAnimatState_OnHide : Core.Animat.AnimatStateBase
{
    public override int EffectId
    {
        get
        {
            return (int)ANIMAT_SIMPLE_STATE.OnHide;
        }
    }

    private SimpleAnimat _simpleAnimat;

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
        // The panel is activated first so the transition can be seen while it plays.
        panelAnimat.SetActive(true);
        panelAnimat.animator.Play(ANIMAT_SIMPLE_STATE.OnHide.ToString());
    }


    protected override void OnResume()
    {
    }

    protected override void OnStop()
    {
        panelAnimat.animator.Play(ANIMAT_SIMPLE_STATE.Hide.ToString());
        Finished();
        panelAnimat.SetActive(false);
    }

    protected override void OnAnimatorStateExit(string stateName)
    {
        if (stateName == ANIMAT_SIMPLE_STATE.OnHide.ToString())
        {
            Finished();
            panelAnimat.SetActive(false);
        }

    }
}

/// <summary>
/// Steady hidden state: jumps the Animator to Hide, finishes and deactivates the panel at once.
/// </summary>
public class SimpleAnimatState_Hide : Core.Animat.AnimatStateBase
{
    public override int EffectId
    {
        get
        {
            return (int)ANIMAT_SIMPLE_STATE.Hide;
        }
    }

    private SimpleAnimat _simpleAnimat;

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
        panelAnimat.animator.Play(ANIMAT_SIMPLE_STATE.Hide.ToString());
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
