using UnityEngine;

namespace Core.Animat
{
    /// <summary>
    /// One effect of an AnimatBase, found on the same object by its EffectId. AnimatBase starts it,
    /// feeds it each frame's delta and stops it; the state reports its end through Finished.
    /// </summary>
    public abstract class AnimatStateBase : MonoBehaviour
    {
        private AnimatBase owner;

        public abstract int EffectId { get; }

        public abstract void OnUpdate(float deltaTime);

        protected abstract void OnPlay();

        protected abstract void OnStop();

        protected abstract void OnPause();

        protected abstract void OnResume();

        protected abstract void OnAnimatorStateExit(string stateName);

        /// <summary>
        /// Ends this state in its AnimatBase, which runs the play callback once.
        /// </summary>
        protected void Finished()
        {
            AnimatBase animat = owner;
            if (animat != null)
            {
                animat.StateFinished(this);
            }
        }

        internal void Begin(AnimatBase animat)
        {
            owner = animat;
            OnPlay();
        }

        internal void Stop()
        {
            OnStop();
            owner = null;
        }

        internal void Release()
        {
            owner = null;
        }

        internal void AnimatorStateExit(string stateName)
        {
            OnAnimatorStateExit(stateName);
        }
    }
}
