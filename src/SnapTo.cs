/*
 * Moves this object onto the target's world position every physics step.
 */
using UnityEngine;

[ExecuteInEditMode]
public class SnapTo : MonoBehaviour
{
    [SerializeField] Transform target;
    void FixedUpdate()
    {
        transform.position = target.position;
    }
}
