/*
 * Turns this object each frame to face AimTarget. It does nothing without a target and keeps its
 * rotation within 0.1 units (squared 0.01), where the direction is too short to use.
 */
using UnityEngine;

public class PointAtAimTarget : MonoBehaviour
{
    [Tooltip("This object represents the aim target.  We always point toeards this")]
    public Transform AimTarget;

    private void Update()
    {
        // cheeck
        if (AimTarget == null)
        {
            return;
        }

        // rotate towardds target
        Vector3 dir = AimTarget.position - transform.position;
        if (dir.sqrMagnitude > 0.01f)
        {
            transform.rotation = Quaternion.LookRotation(dir);
        }
    }
}
