/*
 * Keeps the CG dialog controller matching the current CG type open and forwards Spine action
 * requests to it. Show opens matching controllers and closes the rest. PlayAction does nothing
 * until a Show has found a match. CloseAll resets the tracked type, so the next Show of any type
 * runs again.
 */
using UnityEngine;

public class CGDialogGroup : MonoBehaviour
{
    public CGDialogController[] dialogControllers;

    CG_TYPE nowType;
    CGDialogController nowDialogController;

    public void Show(CG_TYPE _type)
    {
        if (_type == nowType)
        {
            return;
        }
        // A type no controller has closes them all and is still the type shown.
        nowType = _type;
        nowDialogController = null;
        foreach (CGDialogController controller in dialogControllers)
        {
            if (controller.cgType == _type)
            {
                controller.Open();
                // If several controllers share a type, all of them open, and the last one in the
                // array is the one PlayAction drives.
                nowDialogController = controller;
            }
            else
            {
                controller.Close();
            }
        }
    }

    public void PlayAction(bool isNeedAction, int ActionID, bool isNeedNextAction, int NextActionID)
    {
        if (!isNeedAction) return;
        if (nowDialogController == null) return;

        if (!isNeedNextAction)
        {
            nowDialogController.PlaySpine(ActionID, -1, null);
        }
        else
        {
            nowDialogController.PlaySpine(ActionID, NextActionID, null);
        }
    }

    public void CloseAll()
    {
        foreach (CGDialogController controller in dialogControllers)
        {
            controller.Close();
        }
        nowType = CG_TYPE.Null;
        nowDialogController = null;
    }
}
