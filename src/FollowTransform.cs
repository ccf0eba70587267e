/*
 * Each frame, copies the target's world position onto this object only on the axes whose flag is
 * set; unset axes keep their current value.
 */
using Bradezo;

using UnityEngine;

public class FollowTransform : MonoBehaviour
{
    public Transform target;

    public bool x;
    public bool y;
    public bool z;


    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        transform.position = new Vector3((x) ? target.position.x : transform.position.x, 
                                        (y) ? target.position.y : transform.position.y,
                                        (z) ? target.position.z : transform.position.z);
    }
}
