// Stand-in for the Cinemachine package: the game only names its namespace, so it holds one empty type.
using UnityEngine;

namespace Cinemachine
{
    public class CinemachineBrain : MonoBehaviour
    {
    }
}
