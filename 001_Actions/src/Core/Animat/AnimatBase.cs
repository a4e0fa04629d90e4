using System;
using UnityEngine;

namespace Core.Animat
{
    /// <summary>
    /// Plays one AnimatStateBase of its object at a time, chosen by effect id, and runs the
    /// caller's callback once when that state finishes. States advance in unscaled time, so
    /// effects still run while the game is paused.
    /// </summary>
    public abstract class AnimatBase : MonoBehaviour
    {
        private AnimatStateBase current;
        private Action currentCallback;

        protected void Awake()
        {
            OnAwake();
        }

        protected void Start()
        {
            OnStart();
        }

        protected abstract void OnAwake();

        protected abstract void OnStart();

        /// <summary>
        /// Stops the playing state (its callback is dropped) and plays the state whose EffectId
        /// matches; with no such state the callback runs at once.
        /// </summary>
        public void Play(int effectId, Action cb = null)
        {
            StopCurrent();
            AnimatStateBase next = null;
            foreach (AnimatStateBase s in GetComponents<AnimatStateBase>())
            {
                if (s.EffectId == effectId)
                {
                    next = s;
                    break;
                }
            }
            if (next == null)
            {
                Debug.LogWarning(string.Format("{0} has no effect {1}", gameObject.name, effectId));
                cb?.Invoke();
                return;
            }
            current = next;
            currentCallback = cb;
            next.Begin(this);
        }

        /// <summary>
        /// Plays the state whose EffectId is the value of an effect enum.
        /// </summary>
        public void Play(Enum effect, Action cb = null)
        {
            Play(Convert.ToInt32(effect), cb);
        }

        /// <summary>
        /// Stops whatever plays without running its callback.
        /// </summary>
        public void ResetEffectBase()
        {
            StopCurrent();
        }

        /// <summary>
        /// Ends the playing state and runs its callback once.
        /// </summary>
        public void Finished()
        {
            if (current != null)
            {
                StateFinished(current);
            }
        }

        internal void StateFinished(AnimatStateBase state)
        {
            if (state != current)
            {
                return;
            }
            Action cb = currentCallback;
            currentCallback = null;
            current = null;
            state.Release();
            cb?.Invoke();
        }

        /// <summary>
        /// Hands an Animator state exit to the playing state.
        /// </summary>
        public void AnimatorStateExit(string stateName)
        {
            if (current != null)
            {
                current.AnimatorStateExit(stateName);
            }
        }

        public virtual void Update()
        {
            if (current != null)
            {
                current.OnUpdate(Time.unscaledDeltaTime);
            }
        }

        private void StopCurrent()
        {
            AnimatStateBase state = current;
            if (state == null)
            {
                return;
            }
            // The callback is dropped before OnStop, so a state that calls Finished while
            // stopping does not run it.
            currentCallback = null;
            current = null;
            state.Stop();
        }
    }
}
