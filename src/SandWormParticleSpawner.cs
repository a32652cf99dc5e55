/*
 * Spawns a particle where this object loses contact with a surface. Two 0.5-long rays, one cast
 * back and one forward, probe 1.0 to 1.5 units ahead; while either hits, its point is kept, and
 * the first frame with no hit spawns one particle there, parented to this object's grandparent.
 */
using UnityEngine;

public class SandWormParticleSpawner : MonoBehaviour
{
    [SerializeField] GameObject particlePrefab;
    
	Vector3 lastHit;
	bool canSpawn;
    bool flip = false;

    void Update()
    {
        RaycastHit h;
        if (Physics.Raycast(transform.position + transform.forward*1.5f, -transform.forward, out h, 0.5f))
        {
            lastHit = h.point;
            flip = false;
            canSpawn = true;
        }
        else if(Physics.Raycast(transform.position + transform.forward*1.0f, transform.forward, out h, 0.5f))
        {
            lastHit = h.point;
			flip = true;
            canSpawn = true;
        }
        else if (canSpawn)
        {
            canSpawn = false;
            Quaternion rot = transform.rotation;
            if (flip == true)
            {
                flip = false;
                // A quarter turn about y, used when the forward ray made the last hit.
                rot *= new Quaternion(0.0f, 0.707f, 0.0f, 0.707f);
            }
            GameObject go = (GameObject)Instantiate(particlePrefab, lastHit, rot);
            go.transform.parent = transform.parent.parent;
        }
    }
}
