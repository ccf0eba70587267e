/*
 * Keeps the probe at the headset position each frame and offsets its center so the box stays at
 * world (0, 2, 0).
 */
using UnityEngine;

public class ReflectionProbeFollow : MonoBehaviour
{

    ReflectionProbe probe;

    void Start()
    {
        probe = GetComponent<ReflectionProbe>();

    }

    // Update is called once per frame
    void Update()
    {
        probe.transform.position = ViveInput.HMD.Position;
        probe.center = new Vector3(0, 2, 0) - ViveInput.HMD.Position;


    }
}
