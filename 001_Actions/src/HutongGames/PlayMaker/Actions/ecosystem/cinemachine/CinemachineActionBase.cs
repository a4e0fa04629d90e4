/*
 * An empty generic base for Cinemachine actions; it adds no members to ComponentAction<T> for any
 * Component type T.
 */
using UnityEngine;
using Cinemachine;

namespace HutongGames.PlayMaker.Actions.ecosystem.cinemachine
{
    public abstract class CinemachineActionBase<T> : ComponentAction<T>
        where T : Component
    {
    }
}
