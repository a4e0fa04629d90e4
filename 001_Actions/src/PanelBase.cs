/*
 * Base for UI panels that move through the OnShow, Show, OnHide and Hide states by playing a
 * SimpleAnimat and keeping its state in step. Show and Hide animate first and set the final state
 * in a completion callback, while QuickShow and QuickHide jump there at once. Init runs from Start
 * and picks one of these paths by showOnAwake. Panels marked isAutoToHide hide themselves after
 * autoToHideTime seconds in Show. On show, selection moves to firstSelectedGameObject, and on hide
 * it returns to the earlier selection.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class PanelBase : MonoBehaviour
{
    public enum PANEL_STATE
    {
        OnShow,
        Show,
        OnHide,
        Hide,
    }

    [SerializeField]
    protected Button btnClosePanel;
    [SerializeField]
    protected GameObject firstSelectedGameObject;
    [SerializeField]
    protected GameObject inputSelectedGameObject;
    [SerializeField]
    protected SimpleAnimat panelAnimat;

    [SerializeField]
    protected PANEL_STATE _state = PANEL_STATE.Hide;
    public PANEL_STATE state
    {
        get
        {
            return _state;
        }
    }

    public bool isShow
    {
        // True during the show animation as well as after it.
        get { return state == PANEL_STATE.OnShow || _state == PANEL_STATE.Show; }
    }

    public bool isHide
    {
        get { return _state == PANEL_STATE.Hide; }
    }

    public bool hasTimeScale;
    public bool showOnAwake;

    public bool isAutoToHide;
    public float autoToHideTime = 2;

    protected bool canUseButton;
    protected Action autoToHideAction;
    protected float time;

    protected virtual void Awake()
    {

    }
    protected virtual void Start()
    {
        Init();
    }
    public virtual void Init()
    {
        panelAnimat.ResetEffectBase();
        if (showOnAwake)
        {
            Show();
        }
        else
        {
            QuickHide();
        }
    }
    public virtual void Show(System.Action _cb = null)
    {
        // An auto-hiding panel refuses a new Show until its previous cycle has fully hidden, and
        // it logs an error instead.
        if (isAutoToHide && _state != PANEL_STATE.Hide)
        {
            Debug.LogError(string.Format("{0} isn't Hide",gameObject.name));
            return;
        }
        panelAnimat.ResetEffectBase();
        SetUISelectedGameObject();
        canUseButton = false;
        if (!isAutoToHide)
        {
            _state = PANEL_STATE.OnShow;
            panelAnimat.state = ANIMAT_SIMPLE_STATE.OnShow;
            // Delegates run in the order they are added, so the caller's callback runs before the
            // state becomes Show and buttons are enabled.
            _cb += () =>
            {
                _state = PANEL_STATE.Show;
                panelAnimat.state = ANIMAT_SIMPLE_STATE.Show;
                canUseButton = true;
            };
            panelAnimat.Play(ANIMAT_SIMPLE_STATE.OnShow, _cb);
        }
        else
        {
            time = 0;
            autoToHideAction = null;
            // Here the callback is kept until the panel auto-hides and is then passed to Hide, so
            // it runs after the hide animation.
            if (_cb != null)
            {
                autoToHideAction = _cb;
            }

            _state = PANEL_STATE.OnShow;
            panelAnimat.state = ANIMAT_SIMPLE_STATE.OnShow;
            panelAnimat.Play(ANIMAT_SIMPLE_STATE.OnShow, () =>
            {
                _state = PANEL_STATE.Show;
                panelAnimat.state = ANIMAT_SIMPLE_STATE.Show;
                canUseButton = true;
                SetUISelectedGameObject();
            });
        }
    }
    public virtual void Hide(System.Action _cb = null)
    {
        panelAnimat.ResetEffectBase();
        ResetUISelectedGameObject();
        _state = PANEL_STATE.OnHide;
        panelAnimat.state = ANIMAT_SIMPLE_STATE.OnHide;
        canUseButton = false;
        // The caller's callback runs first, and only then is the state set to Hide.
        _cb += () =>
        {
            _state = PANEL_STATE.Hide;
            panelAnimat.state = ANIMAT_SIMPLE_STATE.Hide;
        };
        panelAnimat.Play(ANIMAT_SIMPLE_STATE.OnHide, _cb);
    }
    public virtual void QuickShow()
    {
        _state = PANEL_STATE.Show;
        panelAnimat.state = ANIMAT_SIMPLE_STATE.Show;
        panelAnimat.Play(ANIMAT_SIMPLE_STATE.Show);
        SetUISelectedGameObject();
        canUseButton = true;
    }
    public virtual void QuickHide()
    {
        _state = PANEL_STATE.Hide;
        panelAnimat.state = ANIMAT_SIMPLE_STATE.Hide;
        panelAnimat.Play(ANIMAT_SIMPLE_STATE.Hide);
        ResetUISelectedGameObject();
        canUseButton = false;
    }

    public virtual void ResetAll()
    {
        panelAnimat.ResetEffectBase();
    }
    public virtual void ResetData()
    {
    }

    protected virtual void Update()
    {
        if (isAutoToHide && _state == PANEL_STATE.Show)
        {
            // Unscaled time keeps the countdown running when the time scale is 0. With
            // autoToHideTime 2, the panel hides on the first frame that comes at least 2 seconds
            // after it reached Show.
            time += Time.unscaledDeltaTime;
            if (time >= autoToHideTime)
            {
                time = 0;
                Hide(autoToHideAction);
            }
        }
    }

    public void SetUISelectedGameObject()
    {
        if (firstSelectedGameObject != null)
        {
            // The previous selection is remembered unless it is already the target, so
            // ResetUISelectedGameObject can restore it.
            if (EventSystem.current.currentSelectedGameObject != firstSelectedGameObject)
            {
                inputSelectedGameObject = EventSystem.current.currentSelectedGameObject;
            }
            // Clearing first makes the next call a real change, even when the target was already
            // selected.
            EventSystem.current.SetSelectedGameObject(null);
            EventSystem.current.SetSelectedGameObject(firstSelectedGameObject);
        }
    }

    public void ResetUISelectedGameObject()
    {
        if (inputSelectedGameObject != null)
        {
            EventSystem.current.SetSelectedGameObject(null);
            EventSystem.current.SetSelectedGameObject(inputSelectedGameObject);
        }
    }
}
