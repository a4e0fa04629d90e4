// Stand-in for PlayMaker's FSM component (PlayMakerFSM): starts its Fsm in Start and updates it each frame.
using HutongGames.PlayMaker;
using UnityEngine;

public class PlayMakerFSM : MonoBehaviour
{
    private Fsm fsm = new Fsm();

    public Fsm Fsm
    {
        get
        {
            fsm.Owner = this;
            return fsm;
        }
        set
        {
            fsm = value;
            fsm.Owner = this;
        }
    }

    public string FsmName => fsm.Name;

    private void Start()
    {
        Fsm.Start();
    }

    private void Update()
    {
        if (fsm.Started)
        {
            fsm.Update();
        }
    }
}
