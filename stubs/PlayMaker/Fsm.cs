// Stand-in for PlayMaker's state machine (HutongGames.PlayMaker.Fsm, FsmState, FsmEvent,
// FsmOwnerDefault): states of actions with transitions by event. Entering a state calls each action's
// OnEnter; each frame the unfinished actions get OnUpdate; when all have finished the state sends
// FINISHED; an event with a transition from the active state exits it and enters the target.
using System;
using System.Collections.Generic;
using System.Linq;
using StandIn;
using UnityEngine;

namespace HutongGames.PlayMaker
{
    public class FsmEvent
    {
        private static readonly Dictionary<string, FsmEvent> events = new Dictionary<string, FsmEvent>();

        static FsmEvent()
        {
            UnityHost.Resetting += () => events.Clear();
        }

        public string Name { get; }

        private FsmEvent(string name)
        {
            Name = name;
        }

        public static FsmEvent Finished => GetFsmEvent("FINISHED");

        /// <summary>The event of that name, made on first use (events are shared by name).</summary>
        public static FsmEvent GetFsmEvent(string name)
        {
            if (!events.TryGetValue(name, out FsmEvent e))
            {
                events[name] = e = new FsmEvent(name);
            }
            return e;
        }

        public override string ToString() => Name;
    }

    public enum OwnerDefaultOption
    {
        UseOwner,
        SpecifyGameObject
    }

    /// <summary>The FSM's owner, or an object chosen instead.</summary>
    [Serializable]
    public class FsmOwnerDefault
    {
        public OwnerDefaultOption OwnerOption;
        public GameObject GameObject;
    }

    public class FsmTransition
    {
        public FsmEvent FsmEvent;
        public string ToState;
    }

    public class FsmState
    {
        public string Name;
        public FsmStateAction[] Actions = new FsmStateAction[0];
        public List<FsmTransition> Transitions = new List<FsmTransition>();

        public FsmState(string name, params FsmStateAction[] actions)
        {
            Name = name;
            Actions = actions;
        }

        /// <summary>Adds a transition: the event sends the FSM from this state to the named one.</summary>
        public FsmState On(string eventName, string toState)
        {
            Transitions.Add(new FsmTransition { FsmEvent = FsmEvent.GetFsmEvent(eventName), ToState = toState });
            return this;
        }
    }

    public class Fsm
    {
        private readonly Queue<FsmEvent> pending = new Queue<FsmEvent>();
        private bool entering;
        private bool stateFinished;

        public string Name = "FSM";
        public List<FsmState> States = new List<FsmState>();
        public string StartState;
        /// <summary>The component that runs this FSM.</summary>
        public MonoBehaviour Owner { get; internal set; }
        public GameObject GameObject => Owner != null ? Owner.gameObject : null;
        public FsmState ActiveState { get; private set; }
        public bool Started { get; private set; }
        /// <summary>Raised for each event the FSM receives (the host prints them).</summary>
        public event Action<FsmEvent> EventSent;
        /// <summary>Raised when every action of a state has finished.</summary>
        public event Action<FsmState> StateFinished;

        public FsmState GetState(string name) => States.FirstOrDefault(s => s.Name == name);

        public void Start()
        {
            Started = true;
            EnterState(GetState(StartState) ?? States.FirstOrDefault());
        }

        /// <summary>Sends an event: the active state's transition for it, if any, is taken.</summary>
        public void Event(FsmEvent fsmEvent)
        {
            if (fsmEvent == null)
            {
                return;
            }
            EventSent?.Invoke(fsmEvent);
            if (entering)
            {
                // An event sent while a state is entered is taken once its actions have all entered.
                pending.Enqueue(fsmEvent);
                return;
            }
            FsmTransition t = ActiveState?.Transitions.FirstOrDefault(tr => tr.FsmEvent == fsmEvent);
            if (t == null)
            {
                return;
            }
            FsmState target = GetState(t.ToState);
            if (target == null)
            {
                Debug.LogError($"{Name}: transition {fsmEvent.Name} names a missing state {t.ToState}");
                return;
            }
            ExitState();
            EnterState(target);
        }

        public void Event(string eventName) => Event(FsmEvent.GetFsmEvent(eventName));

        public void Update()
        {
            if (ActiveState == null)
            {
                return;
            }
            FsmState state = ActiveState;
            foreach (FsmStateAction a in state.Actions)
            {
                if (!a.Finished && ActiveState == state)
                {
                    a.OnUpdate();
                }
            }
            CheckFinished(state);
        }

        public GameObject GetOwnerDefaultTarget(FsmOwnerDefault ownerDefault)
        {
            if (ownerDefault == null)
            {
                return null;
            }
            return ownerDefault.OwnerOption == OwnerDefaultOption.UseOwner ? GameObject : ownerDefault.GameObject;
        }

        public void Stop()
        {
            ExitState();
            ActiveState = null;
        }

        private void EnterState(FsmState state)
        {
            ActiveState = state;
            stateFinished = false;
            if (state == null)
            {
                return;
            }
            entering = true;
            foreach (FsmStateAction a in state.Actions)
            {
                a.Init(this);
            }
            foreach (FsmStateAction a in state.Actions)
            {
                a.OnEnter();
            }
            entering = false;
            while (pending.Count > 0 && ActiveState == state)
            {
                FsmEvent e = pending.Dequeue();
                FsmTransition t = state.Transitions.FirstOrDefault(tr => tr.FsmEvent == e);
                if (t != null && GetState(t.ToState) != null)
                {
                    pending.Clear();
                    ExitState();
                    EnterState(GetState(t.ToState));
                    return;
                }
            }
            CheckFinished(state);
        }

        private void CheckFinished(FsmState state)
        {
            if (ActiveState == state && !stateFinished && state.Actions.All(a => a.Finished))
            {
                stateFinished = true;
                StateFinished?.Invoke(state);
                Event(FsmEvent.Finished);
            }
        }

        private void ExitState()
        {
            if (ActiveState == null)
            {
                return;
            }
            foreach (FsmStateAction a in ActiveState.Actions)
            {
                a.OnExit();
            }
        }
    }
}
