using UnityEngine;
using UnityEngine.UI;

public class PerformanceMonitor : MonoBehaviour {

    public Text vertexCountText;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
        int count = 0;
        // Scans the whole scene every frame.
        ShaderModular[] lines = FindObjectsOfType<ShaderModular>();
        for (int i = 0; i < lines.Length; i++) {
            count += lines[i].numberVertices;
        }
        vertexCountText.text = "VertexCount: " + count;
	}
}
