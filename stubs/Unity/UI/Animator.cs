// Stand-in for UnityEngine's Animator, its controller asset and StateMachineBehaviour: named states
// that last a set time and then move on to the next state, reporting each state's exit.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum AnimatorUpdateMode { Normal, AnimatePhysics, UnscaledTime }

    public struct AnimatorStateInfo
    {
        public int shortNameHash;
        public float normalizedTime;
        public float length;

        public bool IsName(string name) => Animator.StringToHash(name) == shortNameHash;
    }

    /// <summary>Receives the state exits of every state of the controller it is attached to.</summary>
    public abstract class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    }

    /// <summary>The controller asset: states with their length and the state that follows (none = stays).</summary>
    public class RuntimeAnimatorController : Object
    {
        public class State
        {
            public string name;
            public float length;
            public string next;
        }

        public readonly List<State> states = new List<State>();
        public readonly List<StateMachineBehaviour> behaviours = new List<StateMachineBehaviour>();

        public RuntimeAnimatorController AddState(string name, float length, string next = null)
        {
            states.Add(new State { name = name, length = length, next = next });
            return this;
        }

        public State Find(string name) => states.Find(s => s.name == name);
    }

    public class Animator : Behaviour
    {
        public RuntimeAnimatorController runtimeAnimatorController;
        public AnimatorUpdateMode updateMode = AnimatorUpdateMode.Normal;
        public float speed = 1f;

        private RuntimeAnimatorController.State state;
        private float time;

        public static int StringToHash(string name) => name == null ? 0 : name.GetHashCode();

        /// <summary>The playing state's name (a host convenience; Unity gives hashes only).</summary>
        public string currentStateName => state?.name;

        /// <summary>Jumps to a state (leaving the one that plays) at the given normalized time.</summary>
        public void Play(string stateName, int layer = -1, float normalizedTime = 0f)
        {
            RuntimeAnimatorController.State next = runtimeAnimatorController?.Find(stateName);
            if (next == null)
            {
                Debug.LogWarning("Animator.GotoState: State could not be found: " + stateName);
                return;
            }
            if (next != state)
            {
                Enter(next);
            }
            time = float.IsInfinity(normalizedTime) ? 0 : Mathf.Max(0, normalizedTime) * next.length;
        }

        private void Update()
        {
            if (state == null || runtimeAnimatorController == null)
            {
                return;
            }
            time += (updateMode == AnimatorUpdateMode.UnscaledTime ? Time.unscaledDeltaTime : Time.deltaTime) * speed;
            // A state moves on once its length has played; its exit is reported as it leaves.
            while (state != null && state.next != null && time >= state.length)
            {
                time -= state.length;
                RuntimeAnimatorController.State next = runtimeAnimatorController.Find(state.next);
                if (next == null)
                {
                    break;
                }
                Enter(next);
            }
        }

        private void Enter(RuntimeAnimatorController.State next)
        {
            RuntimeAnimatorController.State old = state;
            state = next;
            time = 0;
            if (old != null)
            {
                foreach (StateMachineBehaviour b in runtimeAnimatorController.behaviours.ToArray())
                {
                    b.OnStateExit(this, Info(old), 0);
                }
            }
            foreach (StateMachineBehaviour b in runtimeAnimatorController.behaviours.ToArray())
            {
                b.OnStateEnter(this, Info(next), 0);
            }
        }

        private AnimatorStateInfo Info(RuntimeAnimatorController.State s)
        {
            if (s == null)
            {
                return default;
            }
            return new AnimatorStateInfo
            {
                shortNameHash = StringToHash(s.name),
                length = s.length,
                normalizedTime = s.length > 0 ? time / s.length : 1,
            };
        }
    }
}
