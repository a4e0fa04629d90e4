using System;
using System.Globalization;
using UnityEngine;

/// <summary>
/// Panel commands: "panel AnimPanel show" (also hide, quickshow, quickhide) calls what the game's
/// code calls on a PanelBase; "aim x y z" moves the aim target and "pointer" prints where the
/// AimPointer faces; "scroll ScrollList" prints a scroll view's position.
/// </summary>
public static partial class Program
{
    static partial void RegisterPanelsCommands()
    {
        Commands["panel"] = a => PanelCommand(Find(a[0]).GetComponent<PanelBase>(), a.Length > 1 ? a[1] : "state");
        Commands["aim"] = a => GameScene.Current.aimTarget.position = new Vector3(float.Parse(a[0], CultureInfo.InvariantCulture), float.Parse(a[1], CultureInfo.InvariantCulture), float.Parse(a[2], CultureInfo.InvariantCulture));
        Commands["pointer"] = a => Console.WriteLine("AimPointer forward " + GameScene.Current.pointer3D.transform.forward);
        Commands["scroll"] = a => Console.WriteLine(a[0] + " at " + Find(a[0]).GetComponent<UnityEngine.UI.ScrollRect>().normalizedPosition);
    }

    private static void PanelCommand(PanelBase panel, string what)
    {
        switch (what)
        {
            case "show": panel.Show(() => Console.WriteLine(panel.name + " shown")); break;
            case "hide": panel.Hide(() => Console.WriteLine(panel.name + " hidden")); break;
            case "quickshow": panel.QuickShow(); break;
            case "quickhide": panel.QuickHide(); break;
            case "state": break;
            default: throw new ArgumentException("panel <name> show|hide|quickshow|quickhide|state");
        }
        Animator animator = panel.GetComponent<Animator>();
        Console.WriteLine(panel.name + ": " + panel.state + (animator != null ? " (Animator in " + animator.currentStateName + ")" : ""));
    }
}
