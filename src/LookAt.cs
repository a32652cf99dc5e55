/*
 * Each physics step turns this object toward the target by fixedDeltaTime times rigidity of the
 * remaining rotation, keeping world up.
 */
using UnityEngine;

[ExecuteInEditMode]
public class LookAt : MonoBehaviour
{
    [SerializeField] Transform target;
    [SerializeField] float rigidity = 1.0f;
    void FixedUpdate()
    {
        transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(target.position - transform.position, Vector3.up), Time.fixedDeltaTime * rigidity);
    }
}
