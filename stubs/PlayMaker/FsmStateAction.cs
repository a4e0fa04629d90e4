// Stand-in for PlayMaker's action base classes (HutongGames.PlayMaker.FsmStateAction, ComponentAction).
using UnityEngine;

namespace HutongGames.PlayMaker
{
    public abstract class FsmStateAction
    {
        public Fsm Fsm { get; private set; }
        /// <summary>The object that owns the FSM.</summary>
        public GameObject Owner => Fsm?.GameObject;
        public bool Finished { get; private set; }

        internal void Init(Fsm fsm)
        {
            Fsm = fsm;
            Finished = false;
        }

        /// <summary>Ends the action: it gets no more updates, and the state finishes when all its actions have.</summary>
        public void Finish()
        {
            Finished = true;
        }

        public virtual void Reset()
        {
        }

        public virtual void OnEnter()
        {
        }

        public virtual void OnUpdate()
        {
        }

        public virtual void OnExit()
        {
        }
    }

    /// <summary>An action that works on a component of a target object.</summary>
    public abstract class ComponentAction<T> : FsmStateAction where T : Component
    {
    }
}
