// Stand-in for UnityEngine.AI: the scripts only name the namespace (a using in SelectingBase), so it
// holds one empty component.
namespace UnityEngine.AI
{
    public class NavMeshAgent : Behaviour
    {
    }
}
