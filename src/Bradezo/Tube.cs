/*
 * Holds a line-strip mesh built from matching arrays of vertices, tangents and colours, and draws
 * it with a given material. CreateMesh must succeed before DrawTube has anything to draw.
 */
using System;
using UnityEngine;

namespace Bradezo {
    public class Tube {

        /// <summary>
        /// Set only when CreateMesh gets past both of its checks.
        /// </summary>
        public int numberVertices;
        Mesh myMesh;

        public Tube() {
        }

        public void CreateMesh (Vector3[] verts, Vector4[] tangents, Color[] colors) {
            // A length mismatch or empty input returns early, so any mesh built earlier stays in
            // place.
            if (verts.Length != tangents.Length || verts.Length != colors.Length) {
                Debug.LogError("Error - mismatch in number of verts/tangents/colors");
                return;
            }
            if (verts.Length < 1 || tangents.Length < 1 || colors.Length < 1) return;
            
            myMesh = new Mesh();
            myMesh.vertices = verts;
            myMesh.tangents = tangents;
            myMesh.colors = colors;

            // Holder.indices must already be filled, which ShaderModular's Initialise does. With 5
            // vertices the first 8 entries are 0,1,1,2,2,3,3,4, which form four line segments.
            int[] indices = new int[(verts.Length - 1) * 2];
            Array.Copy(Holder.indices, indices, indices.Length);

            myMesh.SetIndices(indices, MeshTopology.Lines, 0);

            numberVertices = verts.Length;
        }

        public void DrawTube (Material mat) {
            if (myMesh == null) {
                Debug.LogError("Error - can't draw tube with no mesh!");
                return;
            }
            // The vertices are used as world positions, with no offset or rotation. The draw lasts
            // one frame, so this has to be called every frame.
            Graphics.DrawMesh(myMesh, Vector3.zero, Quaternion.identity, mat, 0);
        }

        public void DebugDraw () {
            Vector3[] verts = myMesh.vertices;
            Color[] colors = myMesh.colors;
            for (int i = 1; i < verts.Length; ++i) {
                // Alpha is forced to 1 so that faded vertices still show in the debug lines.
                Debug.DrawLine(verts[i - 1], verts[i], new Color(colors[i].r, colors[i].g, colors[i].b, 1f));
            }
        }
    }
}
