using UnityEngine;

/// <summary>
/// One point of a ShaderModular trail as it was created.
/// </summary>
public class GeometrySnapshot {
    public Vector3 position;
    public Vector3 up;
    public Quaternion rotation;
    public Color color;
    public Vector3 scale;
    public float time;
}
