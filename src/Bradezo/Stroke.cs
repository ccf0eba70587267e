/*
 * Records one brush stroke for a hand. The constructor stamps the start time through Trigger, and
 * each AddPoint call stores a StrokePoint that holds its time relative to that start and an
 * options snapshot for the hand. Subscribers hear about triggers, releases and new points through
 * three events.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Bradezo {

    public class Stroke {

        /// <summary>
        /// Passed to OptionsSnapshot for every point, so each point carries that hand's options as
        /// they stood when it was added.
        /// </summary>
        public Hand hand;
        public float StartTime;
        public List<StrokePoint> Points;

        // Created on brush
        public Stroke (Hand inputHand) {
            hand = inputHand;
            Points = new List<StrokePoint>();
            // Trigger runs before the caller can attach any handler, so no OnTrigger subscriber
            // ever hears this first call. Calling Trigger again later restarts the relative clock.
            Trigger();
        }

        // Events and delegates (can name conventionally as '<event name> + Action')
        public delegate void PointAddAction(StrokePoint Point);
        public event PointAddAction OnPointAdded;

        public delegate void TriggerAction(float Time);
        public event TriggerAction OnTrigger;

        public event TriggerAction OnRelease;

        // Actions
        public void Trigger() {
            StartTime = Time.time;
            if (OnTrigger != null) OnTrigger(Time.time);
        }

        public void Release() {
            if (OnRelease != null) OnRelease(Time.time);
        }

        public void AddPoint(Vector3 Position, Quaternion Rotation, Vector3 Velocity) {
            var p = new StrokePoint();
            p.position = Position;
            p.rotation = Rotation;
            p.velocity = Velocity;
            // time is seconds since the latest Trigger, and rawTime is the absolute Time.time.
            p.time = Time.time - StartTime;
            p.rawTime = Time.time;
            p.options = new OptionsSnapshot(hand);
            Points.Add(p);
            // Handlers run after the point is already in Points, so a handler that reads the list
            // sees the new point.
            if (OnPointAdded != null) OnPointAdded(p);
        }


    }
}
