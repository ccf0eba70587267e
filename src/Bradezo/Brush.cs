/*
 * Turns a live Stroke into a tube mesh whose points age, drift and fade. Initialise subscribes
 * AddPoint to the stroke and allocates six parallel lists with one entry per point; RemoveAt keeps
 * all six in step. Each frame, Update expires old points, moves the rest by velocity and gravity,
 * and recolours and resizes them from their own snapshot's gradients. It then re-aims their
 * rotations and rebuilds and draws the tube. The object destroys itself once it has held two or
 * more points and then falls below two.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Bradezo
{
    public class Brush : MonoBehaviour
    {
        Material brushMat;

        Tube tube;
        Stroke stroke;
        bool initialised = false;
        float startTime;

        List<Vector3> Positions;
        List<Vector3> Velocities;
        List<Vector4> Rotations;
        List<Color> Colors;
        List<float> Times;

        List<OptionsSnapshot> OptionSnapshots;

        /// <summary>
        /// Stays true until a second point arrives, so a brush with zero or one point is not
        /// destroyed.
        /// </summary>
        bool immuneToDeletion = true;

        // Use this for initialization
        void Start()
        {

        }


        /// <summary>
        /// Until this runs, Update does nothing and AddPoint logs an error.
        /// </summary>
        public void Initialise(Stroke inputStroke, Material brushMaterial)
        {
            stroke = inputStroke;
            tube = new Tube();

            startTime = stroke.StartTime;
            stroke.OnPointAdded += AddPoint;
            stroke.OnRelease += Release;

            Positions = new List<Vector3>();
            Velocities = new List<Vector3>();
            Rotations = new List<Vector4>();
            Colors = new List<Color>();
            Times = new List<float>();

            OptionSnapshots = new List<OptionsSnapshot>();

            brushMat = brushMaterial;
            initialised = true;
        }

        void AddPoint(StrokePoint Point)
        {
            if (!initialised)
            {
                Debug.LogError("Error - attempting to add point before initialisation!");
                return;
            }

            Vector3 forwardAxis, upAxis;
            // The tube faces from the previous point to the new one. The first point has no
            // predecessor, so it uses the hand's forward direction.
            if (Positions.Count > 0)
            {
                forwardAxis = (Point.position - Positions[Positions.Count - 1]).normalized;
                upAxis = Point.rotation * Vector3.up; //Hand Rotation Up
            }
            else
            {
                forwardAxis = Point.rotation * Vector3.forward;
                upAxis = Point.rotation * Vector3.up;
            }

            Positions.Add(Point.position);
            Rotations.Add(Q2V(Quaternion.LookRotation(forwardAxis, upAxis)));
            Velocities.Add(Point.velocity);

            // Evaluated at age 0 to give the starting colour and size. The size is packed into the
            // colour's alpha channel.
            Color newCol = GetColorByTime(Point.options.Brush.colorOverLifetime, Point.options.Brush.lifetime, 0);
            float size = GetSizeByTime(Point.options.Brush.sizeOverLifetime, Point.options.Brush.lifetime, 0);
            Colors.Add(new Color(newCol.r, newCol.g, newCol.b, size));
            Times.Add(Point.rawTime);
            // The snapshot stored with each point supplies that point's lifetime, physics and
            // gradients.
            OptionSnapshots.Add(Point.options);

            if (immuneToDeletion)
            {
                if (Positions.Count > 1)
                {
                    immuneToDeletion = false;
                }
            }
        }

        void Trigger(float Time)
        {
        }

        void Release(float Time)
        {
        }

        void Update() {
            if (!initialised)
                return;

            UpdateLists();
            tube.CreateMesh(Positions.ToArray(), Rotations.ToArray(), Colors.ToArray());
            tube.DrawTube(brushMat);
            tube.DebugDraw();
        }

        void UpdateLists()
        {
            //Delete expired points
            for (int i = 0; i < Positions.Count; i++)
            {
                // A point expires once its age exceeds its own lifetime. The i-- re-checks the
                // index that the next point has shifted into.
                if (Time.time - Times[i] > OptionSnapshots[i].Brush.lifetime)
                {
                    RemoveAt(i);
                    i--;
                }
            }

            if (Positions.Count < 2 && !immuneToDeletion)
            {
                Destroy(gameObject);
            }

            //Update other lists
            for (int i = 0; i < Positions.Count; i++)
            {
                // Motion is per second, so with inheritVelocity 0.5 and velocity (0, 2, 0) a point
                // rises 1 unit per second before gravity.
                Positions[i] += Velocities[i] * OptionSnapshots[i].Physics.inheritVelocity * Time.deltaTime;
                Positions[i] += OptionSnapshots[i].Physics.gravity * Time.deltaTime;

                // Dampening is applied once per frame and is not scaled by deltaTime. A value of
                // 0.1 keeps 90% of the velocity each frame.
                Velocities[i] *= (1 - OptionSnapshots[i].Physics.dampening);

                Color newCol = GetColorByTime(OptionSnapshots[i].Brush.colorOverLifetime, OptionSnapshots[i].Brush.lifetime, Time.time - Times[i]);
                float size = GetSizeByTime(OptionSnapshots[i].Brush.sizeOverLifetime, OptionSnapshots[i].Brush.lifetime, Time.time - Times[i]);
                Colors[i] = new Color(newCol.r, newCol.g, newCol.b, size);
            }

            for (int i = 0; i < Positions.Count; i++)
            {
                // The first point keeps its rotation, and each later point faces away from its
                // predecessor while keeping roughly its old up direction.
                if (i == 0)
                    continue;

                Rotations[i] = Q2V(Quaternion.LookRotation(Positions[i] - Positions[i - 1], (V2Q(Rotations[i]) * Vector3.up)));
            }

            // Both end points get zero in the alpha channel, which carries size.
            if (Colors.Count > 1)
            {
                Color col = Colors[0];
                col.a = 0;
                Colors[0] = col;

                col = Colors[Colors.Count - 1];
                col.a = 0;
                Colors[Colors.Count - 1] = col;
            }
        }

        void RemoveAt(int i)
        {
            // Out-of-range indices are logged and ignored rather than thrown.
            if (i < 0 || i >= Positions.Count)
            {
                Debug.LogError("Index " + i + " out of range for Brush.RemoveAt");
                return;
            }
            else
            {
                Positions.RemoveAt(i);
                Rotations.RemoveAt(i);
                Velocities.RemoveAt(i);
                Colors.RemoveAt(i);
                Times.RemoveAt(i);
                OptionSnapshots.RemoveAt(i);
            }
        }

        /// <summary>
        /// Keys must be in ascending time order, because the first key later than progress is
        /// taken. Null or empty arrays give white, and one key gives its colour. Otherwise progress
        /// is age over lifetime, clamped to 0..1, and the colour is blended between the keys on
        /// either side. For example, keys red at 0.2 and blue at 0.6 with progress 0.4 give an even
        /// mix. Progress before the first key gives that key's colour, and progress past the last
        /// key gives the last colour.
        /// </summary>
        Color GetColorByTime(ColorGrad[] overLifetime, float lifetime, float time)
        {
            if (overLifetime == null)
            {
                return Color.white;
            }
            if (overLifetime.Length == 0)
            {
                return Color.white;
            }
            if (overLifetime.Length == 1)
            {
                return overLifetime[0].color;
            }

            float progress = Mathf.Clamp01(time / lifetime);

            for (int i = 0; i < overLifetime.Length; i++)
            {
                if (progress < overLifetime[i].time)
                {
                    if (i == 0)
                    {
                        return overLifetime[0].color;
                    }
                    else
                    {
                        return Color.Lerp(overLifetime[i - 1].color, overLifetime[i].color, Mathf.InverseLerp(overLifetime[i - 1].time, overLifetime[i].time, progress));
                    }
                }
            }
            return overLifetime[overLifetime.Length - 1].color;
        }

        /// <summary>
        /// Uses the same key lookup as GetColorByTime, applied to sizes. Null or empty arrays give
        /// 0.01.
        /// </summary>
        float GetSizeByTime(FloatGrad[] overLifetime, float lifetime, float time)
        {
            if (overLifetime == null)
            {
                return 0.01f;
            }
            if (overLifetime.Length == 0)
            {
                return 0.01f;
            }
            if (overLifetime.Length == 1)
            {
                return overLifetime[0].value;
            }

            float progress = Mathf.Clamp01(time / lifetime);

            for (int i = 0; i < overLifetime.Length; i++)
            {
                if (progress < overLifetime[i].time)
                {
                    if (i == 0)
                    {
                        return overLifetime[0].value;
                    }
                    else
                    {
                        return Mathf.Lerp(overLifetime[i - 1].value, overLifetime[i].value, Mathf.InverseLerp(overLifetime[i - 1].time, overLifetime[i].time, progress));
                    }
                }
            }
            return overLifetime[overLifetime.Length - 1].value;
        }

        /// <summary>
        /// Q2V and V2Q copy a rotation's four components into and out of a Vector4 unchanged.
        /// </summary>
        Vector4 Q2V(Quaternion input)
        {
            return new Vector4(input.x, input.y, input.z, input.w);
        }

        Quaternion V2Q(Vector4 input)
        {
            return new Quaternion(input.x, input.y, input.z, input.w);
        }



    }
}//End Bradezo namespace
