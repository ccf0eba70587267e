/*
 * Simulates and draws a moving strip of points. AddPoint emits real particles and feeds points,
 * optionally smoothed with Catmull-Rom, to CreatePoint, which appends one entry to a set of
 * index-aligned lists. Each Update ages every point and moves it by its velocity scaled by 1 -
 * age² (0.75 at half life). It adds gravity, bounces points inside a box, recolours them, removes
 * expired ones and orients each along the strip. It then rebuilds and draws a line mesh whose
 * tangents carry each vertex's rotation, with indices from the shared Holder.indices table that
 * Initialise fills.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class ShaderModular : MonoBehaviour {
    // Settings
    public bool bounce = true;
    /// <summary>
    /// Scales the reflected velocity component on a wall hit: 1 keeps the speed, 0.5 halves it, 0
    /// stops motion along that axis.
    /// </summary>
    public float bounciness = 1f;
    /// <summary>
    /// Particles emitted on each AddPoint call, however many mesh points that call creates.
    /// </summary>
    public int particleEmitCount = 2;
    /// <summary>
    /// Vertex count as of the last Update. PerformanceMonitor sums this over all instances.
    /// </summary>
    public int numberVertices;
    public ParticleSystem system;

    // Internal variables
    Mesh myMesh;
    Mesh myMesh2;
    public Material mat;

    /// <summary>
    /// Snapshots, upList, verticesList, colorsList, velocityList, rotationList and indicesList are
    /// parallel: index i in each is the same point. Every insert or removal must touch all of them
    /// together, as CreatePoint with AddToLists and RemoveAt do.
    /// </summary>
    List<GeometrySnapshot> Snapshots;
    /// <summary>
    /// Holds up to three recent raw points and their velocities for the spline window in AddPoint.
    /// These are not tied to the Snapshots indices.
    /// </summary>
    List<Vector3> storedPoints;
    List<Vector3> storedVelocities;

    List<Vector3> upList;
    List<Vector3> verticesList;
    List<Color> colorsList;
    List<Vector3> velocityList;
    List<Vector4> rotationList;
    List<int> indicesList;
    List<float> spawnTimeList;

    /// <summary>
    /// Arrays from the latest CreateMesh, which the O-key dump also reads.
    /// </summary>
    Vector3[] verts;
    Color[] cols;
    Vector4[] rots;

    /// <summary>
    /// boxBounds is a half-extent: on each axis a point stays within boxCenter plus or minus
    /// boxBounds.
    /// </summary>
    public UnityEngine.Vector3 boxCenter;
    public UnityEngine.Vector3 boxBounds;

    /// <summary>
    /// Seconds a point lives. Age in Update is the elapsed time divided by this.
    /// </summary>
    [Range(0f, 10f)]
    public float lifetime;
    /// <summary>
    /// startSize and endSize are used as the colour alpha at age 0 and age 1. Alpha peaks at 1 at
    /// age maxTime.
    /// </summary>
    [Range(0f, 1f)]
    public float startSize;
    /// <summary>
    /// Age fraction at which the colour reaches maxCol and the alpha reaches 1.
    /// </summary>
    [Range(0f, 1f)]
    public float maxTime;
    [Range(0f, 1f)]
    public float endSize;
    public Vector3 gravity;

    public Color startCol;
    public Color maxCol;
    public Color endCol;
    public bool rainbow;
    /// <summary>
    /// Number of pieces each smoothed span is split into. Initialise raises values below 1 to 1,
    /// and 1 turns smoothing off.
    /// </summary>
    public int interpolations;
    bool initialised;

    void Start() {
        // AddPoint can run before Start, so both paths reach Initialise behind the initialised
        // flag.
        if (!initialised) Initialise();
    }

    void Initialise() {
        if (initialised) return;

        // Builds 0 to 65534 and doubles it into 0,1,1,2,...,65533,65534 (131068 entries). The
        // first 2(n-1) entries are then the segment pairs for n vertices. Every instance's
        // Initialise assigns this shared table again.
        List<int> ind = new List<int> ();
        for (int i = 0; i < 65535; ++i) {
            ind.Add(i);
        }
        Holder.indices = DoubleArray(ind);

        Snapshots = new List<GeometrySnapshot>();
        myMesh = new Mesh();
        upList = new List<Vector3>();
        verticesList = new List<Vector3>();
        velocityList = new List<Vector3>();
        rotationList = new List<Vector4>();
        colorsList = new List<Color>();
        indicesList = new List<int>();

        if (interpolations < 1) interpolations = 1;
        storedPoints = new List<Vector3>();
        storedVelocities = new List<Vector3>();
        initialised = true;
    }

    /// <summary>
    /// Packs a quaternion's components into a Vector4 so a rotation can travel in a mesh tangent.
    /// </summary>
    Vector4 Q2V(Quaternion q) {
        return new Vector4(q.x,q.y,q.z,q.w);
    }

    Vector3 SetVectorX (Vector3 vector, float newX) {
        return new Vector3(newX, vector.y, vector.z);
    }

    Vector3 SetVectorY (Vector3 vector, float newY) {
        return new Vector3(vector.x, newY, vector.z);
    }

    Vector3 SetVectorZ (Vector3 vector, float newZ) {
        return new Vector3(vector.x, vector.y, newZ);
    }

    void Update() {
        for (int i = 0; i < Snapshots.Count; i++) {
            float t = Time.time; 
            GeometrySnapshot s = Snapshots[i];
            // Age runs from 0 at creation to 1 after lifetime seconds. With lifetime 2 and 0.5 s
            // elapsed, age is 0.25.
            float age = (t - s.time) / lifetime;
            // After RemoveAt the next entry shifts into index i, so i is looked at again.
            if (age >= 1f) {
                RemoveAt(i); // Remove from the lists
                i--;
                continue;
            }

            // Vertices
            verticesList[i] += velocityList[i] * Time.deltaTime * (1f - (age * age));

            // Colours
            if (rainbow) {
                // Rainbow mode sets the hue to the age, so the colour goes once round the hue
                // circle over the lifetime.
                Color c = HSBColor.ToColor(new HSBColor(age, 1f, 1f));
                // Alpha rises from startSize to 1 over ages 0 to maxTime, then falls from 1 to
                // endSize up to age 1. With startSize 0.2, maxTime 0.5 and age 0.25, alpha is 0.6.
                c.a = (age < maxTime ? Mathf.Lerp(startSize, 1f, Mathf.InverseLerp(0f, maxTime, age)) : Mathf.Lerp(1f, endSize, Mathf.InverseLerp(maxTime, 1f, age)));
                colorsList[i] = c;
            } else {
                // Two-stage ramp: startCol to maxCol until maxTime, then maxCol to endCol until
                // age 1.
                Color c = age < maxTime ?
                    Color.Lerp(startCol, maxCol, Mathf.InverseLerp(0f, maxTime, age))
                    : Color.Lerp(maxCol, endCol, Mathf.InverseLerp(maxTime, 1f, age));
                c.a = (age < maxTime ? Mathf.Lerp(startSize, 1f, Mathf.InverseLerp(0f, maxTime, age)) : Mathf.Lerp(1f, endSize, Mathf.InverseLerp(maxTime, 1f, age)));
                colorsList[i] = c;
            }

            // Velocity
            velocityList[i] += gravity * Time.deltaTime;

            // Box bounds
            if (bounce) {
                // Each axis is checked against both faces. A point past a face is put back on it,
                // and that velocity component is reversed and scaled: x velocity -2 with
                // bounciness 0.5 becomes 1.
                if (verticesList[i].x < boxCenter.x - boxBounds.x) {
                    verticesList[i] = SetVectorX(verticesList[i], boxCenter.x - boxBounds.x);
                    velocityList[i] = SetVectorX(velocityList[i], velocityList[i].x * (-1f * bounciness));
                } else if (verticesList[i].x > boxCenter.x + boxBounds.x) {
                    verticesList[i] = SetVectorX(verticesList[i], boxCenter.x + boxBounds.x);
                    velocityList[i] = SetVectorX(velocityList[i], velocityList[i].x * (-1f * bounciness));
                }

                if (verticesList[i].y < boxCenter.y - boxBounds.y) {
                    verticesList[i] = SetVectorY(verticesList[i], boxCenter.y - boxBounds.y);
                    velocityList[i] = SetVectorY(velocityList[i], velocityList[i].y * (-1f * bounciness));
                } else if (verticesList[i].y > boxCenter.y + boxBounds.y) {
                    verticesList[i] = SetVectorY(verticesList[i], boxCenter.y + boxBounds.y);
                    velocityList[i] = SetVectorY(velocityList[i], velocityList[i].y * (-1f * bounciness));
                }

                if (verticesList[i].z < boxCenter.z - boxBounds.z) {
                    verticesList[i] = SetVectorZ(verticesList[i], boxCenter.z - boxBounds.z);
                    velocityList[i] = SetVectorZ(velocityList[i], velocityList[i].z * (-1f * bounciness));
                } else if (verticesList[i].z > boxCenter.z + boxBounds.z) {
                    verticesList[i] = SetVectorZ(verticesList[i], boxCenter.z + boxBounds.z);
                    velocityList[i] = SetVectorZ(velocityList[i], velocityList[i].z * (-1f * bounciness));
                }
            }


        }

        // Needs four or more points. Otherwise the rotations keep their earlier values, which
        // start as identity.
        if (Snapshots.Count > 3) {
            rotationList[0] = Q2V(Quaternion.LookRotation(verticesList[1] - verticesList[0], upList[0]));
            // Both end vertices get alpha 0, so the strip fades out at its ends.
            colorsList[0] = new Color(colorsList[0].r,colorsList[0].g,colorsList[0].b, 0f);
            colorsList[colorsList.Count - 1] = new Color(colorsList[colorsList.Count-1].r, colorsList[colorsList.Count-1].g, colorsList[colorsList.Count-1].b, 0f);
            for (int i = 1; i < Snapshots.Count - 1; i++) {
                // Equals half of vertex i+1 minus vertex i-1. Only its direction is used.
                Vector3 targetNormal = 0.5f * ((verticesList[i] - verticesList[i-1]) + (verticesList[i+1] - verticesList[i]));
                Vector3 forward = targetNormal.normalized;
                rotationList[i] = Q2V(Quaternion.LookRotation(forward, upList[i]));
            }
            // The last point has no next neighbour, so it copies the rotation of the one before
            // it.
            rotationList[Snapshots.Count - 1] = rotationList[Snapshots.Count - 2];
        }

        // An instance lives only while it holds two or more points, so one that gets no points
        // before its first Update is destroyed there.
        if (Snapshots.Count == 1) {
            RemoveAt(0);
            Destroy(gameObject);
        } else if (Snapshots.Count == 0) {
            Destroy(gameObject);
        }

        // The O key logs the colour list beside the colour array built by an earlier CreateMesh.
        if (Input.GetKeyDown(KeyCode.O)) {
            string str = "ARRAY DUMP:\n";
            for (int i = 0; i < colorsList.Count; i++) {
                str += "[" + colorsList[i] + "], ";
            }
            str += "\n";
            for (int i = 0; i < cols.Length; i++) {
                str += "[" + cols[i] + "], ";
            }
            Debug.Log (str);
        }

        // Points move every frame, so the mesh is rebuilt and drawn every frame; DrawMesh shows it
        // for this frame only.
        numberVertices = verticesList.Count;
        CreateMesh();
        Graphics.DrawMesh(myMesh, Vector3.zero, Quaternion.identity, mat, 0);
    }

    public void AddPoint (Vector3 point, Vector3 up, Vector3 velocity, float inheritAmount) {

        if (!initialised) Initialise();

        // Scaling here means stored points, spline velocities and new points all use the reduced
        // velocity.
        velocity *= inheritAmount;

        // Emit particles
        system.startColor = maxCol;
        system.transform.position = point;

        // Particle inheritance
        var velocityOverLifetime = new ParticleSystem.MinMaxCurve (inheritAmount);
        // Module structs write straight into the particle system, so these locals need no
        // reassignment. Particles inherit inheritAmount of the emitter's velocity and feel the
        // same gravity as the mesh points.
        var vel = system.inheritVelocity;
                vel.curve = velocityOverLifetime;

        var gX = new ParticleSystem.MinMaxCurve(gravity.x);
        var gY = new ParticleSystem.MinMaxCurve(gravity.y);
        var gZ = new ParticleSystem.MinMaxCurve(gravity.z);
        var partGrav = system.forceOverLifetime;
            partGrav.x = gX;
            partGrav.y = gY;
            partGrav.z = gZ;
            system.Emit(particleEmitCount);


        // Without smoothing, each call adds exactly one mesh point.
        if (interpolations <= 1) {
            CreatePoint(point, up, velocity);
            return;
        }
        // Once three earlier points exist, adds interpolations-1 spline points between the second
        // and third stored points and then the third itself, so from the third on each point waits
        // for the next; then slides the four-point window on by one.
        if (storedPoints.Count > 2) {
            // With interpolations 4, t takes 0.25, 0.5 and 0.75. CatmullRom gives storedPoints[1]
            // at t 0 and storedPoints[2] at t 1, so neither endpoint is added twice.
            for (int i = 1; i < interpolations; ++i) {
                float t = (float)i / interpolations;
                Vector3 interp = CatmullRom(t, storedPoints[0], storedPoints[1], storedPoints[2], point);
                Vector3 interpVelocity = CatmullRom(t, storedVelocities[0], storedVelocities[1], storedVelocities[2], velocity);
                // Every spline point reuses the newest up vector.
                CreatePoint(interp, up, interpVelocity);
            }
            CreatePoint(storedPoints[2], up, storedVelocities[2]);
            storedPoints.RemoveAt(0);
            storedVelocities.RemoveAt(0);
        } else if (storedPoints.Count < 2) {
            CreatePoint(point, up, velocity);
        }
        storedPoints.Add(point);
        storedVelocities.Add(velocity);
    }

    /// <summary>
    /// Appends one point to every parallel list. Update overwrites its list colour with the
    /// lifetime colour ramp.
    /// </summary>
    public void CreatePoint (Vector3 point, Vector3 up, Vector3 velocity) {
        GeometrySnapshot snap;
        snap = new GeometrySnapshot();
        snap.color = new HSBColor(0, 1f, 1f).ToColor();
        snap.color.a = startSize;
        snap.position = point;
        snap.up = up;
        snap.rotation = Quaternion.identity;
        snap.time = Time.time;
        Snapshots.Add(snap);
        AddToLists();
        // velocityList is filled here rather than in AddToLists, but within the same call, so the
        // indices stay aligned.
        velocityList.Add (velocity);


        while (Snapshots.Count > 65535) RemoveAt(0);
        // The loop above drops the oldest points past 65535. 65535 vertices need 131068 indices,
        // exactly the length of Holder.indices. A mesh needs at least two points.
        if (Snapshots.Count > 1) CreateMesh();
    }

    void AddToLists () {
        // Reads the entry just appended, so it must run straight after Snapshots.Add.
        int end = Snapshots.Count - 1;
        verticesList.Add(Snapshots[end].position);
        upList.Add(Snapshots[end].up);
        rotationList.Add(Q2V(Snapshots[end].rotation));
        // The alpha here comes from the snapshot's scale magnitude, not its colour alpha.
        colorsList.Add(new Color(Snapshots[end].color.r, Snapshots[end].color.g, Snapshots[end].color.b, Snapshots[end].scale.magnitude));
        indicesList.Add(end);
    }

    /// <summary>
    /// Removes index i from the snapshots and every per-point list together. storedPoints is left
    /// alone.
    /// </summary>
    void RemoveAt (int i) {
        verticesList.RemoveAt(i);
        upList.RemoveAt(i);
        velocityList.RemoveAt(i);
        rotationList.RemoveAt(i);
        colorsList.RemoveAt(i);
        indicesList.RemoveAt(i);
        Snapshots.RemoveAt(i);
    }

    void CreateMesh () {
        // doubledVerts is false, so the else branch copies each list one-to-one.
        bool doubledVerts = false;

        if (doubledVerts) {

            verts = DoubleArray(verticesList);
            rots = DoubleArray(rotationList);
            cols = DoubleArray(colorsList);

        } else {

            verts = verticesList.ToArray();
            rots = rotationList.ToArray();
            cols = colorsList.ToArray();
        }




        // With fewer than two vertices the previous mesh is kept unchanged.
        if (verts.Length < 2) return; // can't have a mesh if we only have a point...

        // Meshes are not garbage collected, so the old one is destroyed before each replacement.
        Destroy(myMesh);
        myMesh = new Mesh();
        myMesh.vertices = verts;
        myMesh.tangents = rots;
        myMesh.colors = cols;

        try {
            // n vertices give n-1 segments as the index pairs (0,1),(1,2) and so on. With 4
            // vertices the copy takes 0,1,1,2,2,3.
            int[] smallIndices = new int[(verts.Length - 1) * 2];
            System.Array.Copy(Holder.indices, smallIndices, smallIndices.Length);
            myMesh.SetIndices(smallIndices, MeshTopology.Lines, 0);
        } catch (System.OverflowException) {
            Debug.LogError("Overflow exception - verts.Length = " + verts.Length + ", indicesLength = " + ((verts.Length - 1) * 2));
        } catch (System.NullReferenceException) {
            Debug.LogError ("Verts not set");
        }
    }

    /// <summary>
    /// Repeats every interior element to form segment pairs: [a,b,c] becomes [a,b,b,c]. One element
    /// gives two copies, and an empty list gives null.
    /// </summary>
    T[] DoubleArray<T>(List<T> list) {
        if (list.Count == 0) return null;
        if (list.Count == 1) return new T[] { list[0], list[0] };
        T[] arr = new T[(list.Count - 1) * 2];
        arr[0] = list[0];
        arr[arr.Length-1] = list[list.Count - 1];
        for (int i = 1; i < list.Count - 1; ++i) {
            arr[i*2] = arr[i*2-1] = list[i];
        }
        return arr;
    }

    float getClosest (float center, float target, float variance) {
        if (Mathf.Abs(target - (center + variance)) < target - (center - variance)) {
            return center + variance;
        } else {
            return center - variance;
        }
    }

    Quaternion GetRot (Vector3 curForward, Vector3 curUp, Vector3 newForward) {
        Vector3 curAxis = curUp;
        Vector3 curForwardProj = curForward - curAxis * (Vector3.Dot(curForward, curAxis) / curAxis.sqrMagnitude);
        Vector3 newForwardProj = newForward - curAxis * (Vector3.Dot(newForward, curAxis) / curAxis.sqrMagnitude);
        float upToAngle = Mathf.Atan2 (Vector3.Dot(curForwardProj, newForwardProj), Vector3.Dot(curAxis, Vector3.Cross (curForwardProj, newForwardProj)));

        curAxis = Vector3.Cross (curForward.normalized, curUp.normalized).normalized;
        curForwardProj = curForward - curAxis * (Vector3.Dot(curForward, curAxis) / curAxis.sqrMagnitude);
        newForwardProj = newForward - curAxis * (Vector3.Dot(newForward, curAxis) / curAxis.sqrMagnitude);
        float forwardToAngle = Mathf.Atan2 (Vector3.Dot(curForwardProj, newForwardProj), Vector3.Dot(curAxis, Vector3.Cross (curForwardProj, newForwardProj)));

        return Quaternion.AngleAxis (upToAngle * Mathf.Rad2Deg, curUp) * Quaternion.AngleAxis (forwardToAngle * Mathf.Rad2Deg, curAxis);
    }

    // Interpolation
    Vector3 CatmullRom (float t, Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3) {
        // Uniform Catmull-Rom between p1 and p2, with p0 and p3 shaping the tangents: t 0 returns
        // p1 and t 1 returns p2.
        Vector3 a = 0.5f * (2f * p1);
        Vector3 b = 0.5f * (p2 - p0);
        Vector3 c = 0.5f * (2f * p0 - 5f * p1 + 4f * p2 - p3);
        Vector3 d = 0.5f * (-p0 + 3f * p1 - 3f * p2 + p3);
        return a + b * t + c * t * t + d * t * t * t;
    }
}
