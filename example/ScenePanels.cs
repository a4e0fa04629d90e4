using Core.Animat;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The panels part of the scene: a panel on the Animator states and one on the fading states, an
/// auto-hiding toast, a selection list in a scroll view, an expanding toggle, the canvas scaler and
/// an object that points at its aim target.
/// </summary>
public partial class GameScene
{
    public PanelBase animPanel;
    public PanelBase fadePanel;
    public PanelBase toastPanel;
    public ScrollRect scrollList;
    public SelectingBase[] listEntries;
    public Toggle expandToggle;
    public GameObject expandDetails;
    public PointAtAimTarget pointer3D;
    public Transform aimTarget;

    /// <summary>Seconds of the Animator panel's OnShow and OnHide states.</summary>
    public const float AnimatorFadeTime = 0.5f;

    /// <summary>
    /// A panel as the game's prefabs lay it out: the root holds the panel, its SimpleAnimat and the
    /// state components (with an Animator on the SimpleAnimat controller when animatorStates, the
    /// fading states otherwise); its child "Body" (SimpleAnimat.transTarget, with the CanvasGroup) is
    /// what shows and hides, and the panel's content goes under it (see Body).
    /// </summary>
    public static T MakePanel<T>(string name, Transform parent, bool animatorStates, float width = 800, float height = 600) where T : PanelBase
    {
        GameObject root = MakeUI(name, parent, width, height);
        GameObject body = MakeUI(name + "Body", root.transform, width, height, typeof(CanvasGroup), typeof(Image));
        Animator animator = null;
        if (animatorStates)
        {
            animator = root.AddComponent<Animator>();
            animator.runtimeAnimatorController = SimpleAnimatController();
            animator.updateMode = AnimatorUpdateMode.UnscaledTime;
            root.AddComponent<SimpleAnimatState_OnShow>();
            root.AddComponent<SimpleAnimatState_Show>();
            root.AddComponent<SimpleAnimatState_OnHide>();
            root.AddComponent<SimpleAnimatState_Hide>();
        }
        else
        {
            root.AddComponent<SimpleAnimatStateUpdata_OnShow>();
            root.AddComponent<SimpleAnimatStateUpdata_Show>();
            root.AddComponent<SimpleAnimatStateUpdata_OnHide>();
            root.AddComponent<SimpleAnimatStateUpdata_Hide>();
        }
        var animat = root.AddComponent<SimpleAnimat>();
        animat.transTarget = body.transform;
        animat.canvasGroup = body.GetComponent<CanvasGroup>();
        animat.animator = animator;
        animat.isNeedCloseTransTarget = true;
        T panel = root.AddComponent<T>();
        Set(panel, "panelAnimat", animat);
        return panel;
    }

    /// <summary>The object a panel's content goes under (its SimpleAnimat's target).</summary>
    public static Transform Body(PanelBase panel)
    {
        return panel.GetComponent<SimpleAnimat>().transTarget;
    }

    /// <summary>The controller asset of SimpleAnimat: OnShow plays into Show, OnHide into Hide.</summary>
    public static RuntimeAnimatorController SimpleAnimatController()
    {
        if (StandIn.UnityHost.Assets.TryGetValue("SimpleAnimatController", out Object existing) && existing is RuntimeAnimatorController c)
        {
            return c;
        }
        var controller = new RuntimeAnimatorController { name = "SimpleAnimatController" };
        controller.AddState("OnShow", AnimatorFadeTime, "Show").AddState("Show", 1f)
            .AddState("OnHide", AnimatorFadeTime, "Hide").AddState("Hide", 1f);
        var exits = ScriptableObject.CreateInstance<AnimatStateMachineBehaviour>();
        exits.stateNames = System.Enum.GetNames(typeof(ANIMAT_SIMPLE_STATE));
        controller.behaviours.Add(exits);
        StandIn.UnityHost.Assets[controller.name] = controller;
        return controller;
    }

    /// <summary>A button with a label under a parent.</summary>
    public static Button MakeButton(string name, Transform parent, string label, UnityEngine.Events.UnityAction onClick = null)
    {
        GameObject go = MakeUI(name, parent, 200, 50, typeof(Image), typeof(Button));
        MakeUI(name + "Label", go.transform, 200, 50, typeof(Text)).GetComponent<Text>().text = label;
        var button = go.GetComponent<Button>();
        button.targetGraphic = go.GetComponent<Image>();
        if (onClick != null)
        {
            button.onClick.AddListener(onClick);
        }
        return button;
    }

    partial void BuildPanels()
    {
        canvas.AddComponent<CanvasScaler>();
        canvas.AddComponent<CanvasScaleSetting>();

        animPanel = MakeSamplePanel("AnimPanel", true);
        // Hidden without closing its target: Hide moves the body up out of view.
        animPanel.GetComponent<SimpleAnimat>().isNeedCloseTransTarget = false;
        fadePanel = MakeSamplePanel("FadePanel", false);
        toastPanel = MakePanel<PanelBase>("ToastPanel", canvas.transform, false, 400, 100);
        toastPanel.isAutoToHide = true;
        MakeUI("ToastText", Body(toastPanel), 400, 100, typeof(Text)).GetComponent<Text>().text = "Saved";

        BuildSelectionList();

        expandToggle = MakeUI("ExpandToggle", canvas.transform, 200, 40, typeof(Image), typeof(Toggle), typeof(ToggleExpandBase)).GetComponent<Toggle>();
        expandDetails = MakeUI("ExpandDetails", canvas.transform, 200, 120, typeof(Image));
        expandToggle.GetComponent<ToggleExpandBase>().objToggle = new[] { expandDetails, null };

        aimTarget = Make("AimTarget").transform;
        aimTarget.position = new Vector3(5, 0, 5);
        pointer3D = Make("AimPointer", null, typeof(PointAtAimTarget)).GetComponent<PointAtAimTarget>();
        pointer3D.AimTarget = aimTarget;
    }

    private PanelBase MakeSamplePanel(string name, bool animatorStates)
    {
        PanelBase panel = MakePanel<PanelBase>(name, canvas.transform, animatorStates);
        Button ok = MakeButton(name + "OK", Body(panel), "OK", () => panel.Hide());
        Button close = MakeButton(name + "Close", Body(panel), "X", panel.QuickHide);
        Set(panel, "firstSelectedGameObject", ok.gameObject);
        Set(panel, "btnClosePanel", close);
        return panel;
    }

    /// <summary>Ten entries of 50 in a 200-high view: entries 4 to 9 start below it.</summary>
    private void BuildSelectionList()
    {
        GameObject view = MakeUI("ScrollList", canvas.transform, 300, 200, typeof(ScrollRect), typeof(AutoScrollToSelected));
        view.transform.localPosition = new Vector3(600, 0, 0);
        var content = (RectTransform)MakeUI("ScrollContent", view.transform, 300, 500).transform;
        content.pivot = new Vector2(0.5f, 1f);
        content.localPosition = new Vector3(0, 100, 0);
        scrollList = view.GetComponent<ScrollRect>();
        scrollList.content = content;
        scrollList.viewport = (RectTransform)view.transform;
        listEntries = new SelectingBase[10];
        for (int i = 0; i < listEntries.Length; i++)
        {
            Button entry = MakeButton("Entry" + i, content, "Entry " + i);
            entry.transform.localPosition = new Vector3(0, -25 - 50 * i, 0);
            listEntries[i] = entry.gameObject.AddComponent<SelectingBase>();
            listEntries[i].objSelecting = MakeUI("Entry" + i + "Highlight", entry.transform, 300, 50, typeof(Image));
            // The inspector gives every serialized event an (empty) instance.
            listEntries[i].onOpenEvent = new UnityEngine.Events.UnityEvent();
            listEntries[i].onCloseEvent = new UnityEngine.Events.UnityEvent();
            listEntries[i].onSelectEvent = new UnityEngine.Events.UnityEvent();
        }
    }
}
