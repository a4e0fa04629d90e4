using UnityEngine;

namespace Core.Animat
{
    /// <summary>
    /// Put on an Animator controller: passes each state exit, by name, to the AnimatBase on the
    /// Animator's object, which hands it to its playing state. The controller's state names are
    /// listed here because the Animator reports states by hash only.
    /// </summary>
    public class AnimatStateMachineBehaviour : StateMachineBehaviour
    {
        public string[] stateNames;

        public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            AnimatBase animat = animator.GetComponent<AnimatBase>();
            if (animat == null || stateNames == null)
            {
                return;
            }
            for (int i = 0; i < stateNames.Length; i++)
            {
                if (stateInfo.IsName(stateNames[i]))
                {
                    animat.AnimatorStateExit(stateNames[i]);
                    return;
                }
            }
        }
    }
}
