/*
 * Builds the dialogue UI under the DialoguePanel's body. It holds a CG group with one
 * SkeletonGraphic view per CG_TYPE other than Null, and five character slots, each with a hidden
 * figure for every FigureEmotes character. It also holds a name box, the printed text and the item
 * image, all handed to a DialogManager on the panel root. Both skeletons are made in code, and
 * every view of a kind shares one. The item sprites are registered by a module initializer, at
 * load and again on each host reset.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Doublsb.Dialog;
using Doublsb.Dialog.Reader;
using Spine.Unity;
using StandIn;
using UnityEngine;
using UnityEngine.UI;

public partial class GameScene
{
    /// <summary>Item sprites the dialogue data names; registered at every start, before BuildCore loads the data.</summary>
    public static readonly string[] DialogueItemSprites = { "Item_Hammer" };

    public DialoguePanel dialoguePanel;
    public DialogManager dialogManager;
    public Text dialogueName;
    public Text dialogueText;
    public Image dialogueItem;
    public CharactersGroup[] charactersGroups;
    public CGDialogGroup cgGroup;

    /// <summary>Emotes each figure has; Oswin has no Smile or Surprised.</summary>
    private static readonly Dictionary<CHARACTER_TYPE, CHARACTER_ACTION_TYPE[]> FigureEmotes = new Dictionary<CHARACTER_TYPE, CHARACTER_ACTION_TYPE[]>
    {
        { CHARACTER_TYPE.Aster, (CHARACTER_ACTION_TYPE[])Enum.GetValues(typeof(CHARACTER_ACTION_TYPE)) },
        { CHARACTER_TYPE.Mira, (CHARACTER_ACTION_TYPE[])Enum.GetValues(typeof(CHARACTER_ACTION_TYPE)) },
        { CHARACTER_TYPE.Oswin, new[] { CHARACTER_ACTION_TYPE.Normal, CHARACTER_ACTION_TYPE.Angry, CHARACTER_ACTION_TYPE.Sad } },
        { CHARACTER_TYPE.Lutz, (CHARACTER_ACTION_TYPE[])Enum.GetValues(typeof(CHARACTER_ACTION_TYPE)) },
        { CHARACTER_TYPE.Hana, (CHARACTER_ACTION_TYPE[])Enum.GetValues(typeof(CHARACTER_ACTION_TYPE)) },
    };

    /// <summary>
    /// Runs once when the assembly loads. The direct call covers the first start, and the Resetting
    /// handler registers the sprites again after each reset.
    /// </summary>
    [ModuleInitializer]
    internal static void RegisterDialogueItems()
    {
        UnityHost.Resetting += () => Array.ForEach(DialogueItemSprites, n => BlankSprite(n));
        Array.ForEach(DialogueItemSprites, n => BlankSprite(n));
    }

    /// <summary>
    /// The dialogue panel: name box, printed text, item image, five character slots (one figure of
    /// every character each, hidden) and the CG group, with the DialogManager on the panel.
    /// </summary>
    partial void BuildDialogue()
    {
        SkeletonDataAsset figure = Skeleton("FigureSkeleton", ("Idle", 2f), ("Show", 0.3f), ("Hide", 0.3f), ("Normal", 1.5f),
            ("Smile", 1.2f), ("Angry", 1f), ("Sad", 1.6f), ("Surprised", 0.8f));
        SkeletonDataAsset cg = Skeleton("CGSkeleton", ("Action_01", 2f), ("Action_02", 1.5f), ("Action_03", 1f), ("Action_04", 2f), ("Action_05", 3f));

        // Passing false picks the fading states, not the Animator ones. Content goes under Body,
        // the SimpleAnimat target, so it shows and hides with the panel, while the DialogManager
        // sits on the root.
        dialoguePanel = MakePanel<DialoguePanel>("DialoguePanel", canvas.transform, false, 1600, 900);
        GameObject root = Body(dialoguePanel).gameObject;

        GameObject cgObject = MakeUI("CGDialogGroup", root.transform, 1600, 900);
        var cgControllers = new List<CGDialogController>();
        // Null is left out, so each other CG_TYPE gets exactly one view. Every view starts
        // inactive and reaches the group in enum order.
        foreach (CG_TYPE type in Enum.GetValues(typeof(CG_TYPE)).Cast<CG_TYPE>().Where(t => t != CG_TYPE.Null))
        {
            GameObject cgView = MakeUI("CG_" + type, cgObject.transform, 1600, 900, typeof(SkeletonGraphic), typeof(CGDialogController));
            cgView.GetComponent<SkeletonGraphic>().skeletonDataAsset = cg;
            var controller = cgView.GetComponent<CGDialogController>();
            controller.cgType = type;
            controller.skeletonGraphic = cgView.GetComponent<SkeletonGraphic>();
            cgView.SetActive(false);
            cgControllers.Add(controller);
        }
        cgGroup = cgObject.AddComponent<CGDialogGroup>();
        cgGroup.dialogControllers = cgControllers.ToArray();

        // Five slots, each with one hidden view per FigureEmotes key: 5 × 5 = 25 figure views,
        // named like Slot2_Mira.
        charactersGroups = new CharactersGroup[5];
        for (int slot = 0; slot < charactersGroups.Length; slot++)
        {
            GameObject group = MakeUI("CharactersGroup" + slot, root.transform, 300, 800);
            foreach (CHARACTER_TYPE type in FigureEmotes.Keys)
            {
                GameObject view = MakeUI("Slot" + slot + "_" + type, group.transform, 300, 800);
                view.SetActive(false);
                view.AddComponent<SkeletonGraphic>().skeletonDataAsset = figure;
                var standing = view.AddComponent<StandingCharacterController>();
                standing.skeletonGraphic = view.GetComponent<SkeletonGraphic>();
                // Oswin's list has three entries and the others hold every CHARACTER_ACTION_TYPE
                // value. Index 0 starts each figure at its list's first entry, which is Normal for
                // Oswin.
                standing.animationString = FigureEmotes[type].ToList();
                standing.StartAnimationIndex = 0;
                // The view is tagged with the same type whose emote list it was given above.
                view.AddComponent<Character>().character = type;
            }
            charactersGroups[slot] = group.AddComponent<CharactersGroup>();
        }

        GameObject nameBox = MakeUI("DialogueNameBox", root.transform, 300, 60, typeof(Image));
        dialogueName = MakeUI("DialogueName", nameBox.transform, 280, 50, typeof(Text)).GetComponent<Text>();
        GameObject textObject = MakeUI("DialogueText", root.transform, 1400, 200, typeof(Text), typeof(DialogPrinter));
        dialogueText = textObject.GetComponent<Text>();
        // The printer writes into the same Text that dialogueText refers to.
        textObject.GetComponent<DialogPrinter>().textField = dialogueText;
        dialogueItem = MakeUI("DialogueItem", root.transform, 200, 200, typeof(Image)).GetComponent<Image>();

        dialogManager = dialoguePanel.gameObject.AddComponent<DialogManager>();
        dialogManager.nameText = dialogueName;
        dialogManager.nameBox = nameBox;
        dialogManager.printer = textObject.GetComponent<DialogPrinter>();
        dialogManager.itemImage = dialogueItem;
        dialogManager.charactersGroups = charactersGroups;
        dialogManager.cGDialogGroup = cgGroup;
        // Links the panel back to the manager that was just added to its own root object.
        dialoguePanel.DialogManager = dialogManager;
        dialoguePanel.testDialogTitle = DIALOG_TITLE_TYPE.Prologue;
    }

    /// <summary>Skeleton data with the given animations and their lengths in seconds.</summary>
    private static SkeletonDataAsset Skeleton(string name, params (string name, float duration)[] animations)
    {
        // The asset is created in memory, not loaded. Its clip list keeps the tuples' order, so
        // ("Idle", 2f) becomes a clip named Idle lasting 2 seconds.
        var asset = ScriptableObject.CreateInstance<SkeletonDataAsset>();
        asset.name = name;
        asset.animations = animations.Select(a => new AnimationClipInfo { name = a.name, duration = a.duration }).ToList();
        return asset;
    }
}
