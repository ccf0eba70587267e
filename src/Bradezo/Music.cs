/*
 * Turns controller positions into notes. Start fills the scale table, and PlayPitch needs that
 * table before any call. Each call quantizes the position's x and y separately into steps of the
 * chosen scale across several octaves. It spawns an instrument prefab at that spot only when the
 * pitch differs from the last one for that hand and axis. Y notes use the prefab picked by the
 * selected instrument, X notes always use the fifth prefab, and ResetLeft and ResetRight clear the
 * per-hand memory.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Bradezo
{
    public class Music : MonoBehaviour
    {
        /// <summary>
        /// Semitone offsets within one octave for each scale, filled in Start; a scale's length
        /// sets how many steps make up one octave.
        /// </summary>
        public Dictionary<Scale, int[]> scales;

        /// <summary>
        /// The vertical range is split evenly into scale-length-times-octaves steps; a position
        /// outside it still maps to a step below the first or past the top octave.
        /// </summary>
        public float maxY = 3;
        public float minY;
        public float minX = -2;
        public float maxX = 2;

        public Object[] instrumentPrefabs;
        /// <summary>
        /// Pitch value of step zero; every computed note adds it.
        /// </summary>
        public int minPitch = 36;
        public int octaves = 4;


        private void Start()
        {
            scales = new Dictionary<Scale, int[]>();
            scales.Add(Scale.Pentatonic, new int[] { 0, 2, 5, 7, 9 });
            scales.Add(Scale.Lydian, new int[] { 0, 2, 4, 6, 7, 9, 11 });
            scales.Add(Scale.Ionian, new int[] { 0, 2, 4, 5, 7, 9, 11 });
            scales.Add(Scale.Mixolydian, new int[] { 0, 2, 4, 5, 7, 9, 10 });
            scales.Add(Scale.Dorian, new int[] { 0, 2, 3, 5, 7, 9, 10 });
            scales.Add(Scale.Aeolian, new int[] { 0, 2, 3, 5, 7, 8, 10 });
            scales.Add(Scale.Phrygian, new int[] { 0, 1, 3, 5, 7, 8, 10 });
            scales.Add(Scale.Locrian, new int[] { 0, 1, 3, 5, 6, 8, 10 });
            scales.Add(Scale.Chromatic, new int[] { 0, 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11 });

        }

        /// <summary>
        /// Last pitch played per hand and axis; -1 marks that nothing has played since start or
        /// reset.
        /// </summary>
        int lastLeftPitchY = -1;
        int lastRightPitchY = -1;

        int lastLeftPitchX = -1;
        int lastRightPitchX = -1;

        /// <summary>
        /// X is handled before Y, and each can spawn its own note, so one call makes zero, one or
        /// two notes.
        /// </summary>
        public void PlayPitch(Vector3 Position, bool left)
        {
            PlayPitchX(Position, left);
            PlayPitchY(Position, left);
        }

        void PlayPitchY(Vector3 Position, bool left)
        {
            int totalNotes = scales[Options.Music.scale].Length * octaves;

            float individualWidth = (maxY - minY) / totalNotes;

            // Example with minY 0 and Pentatonic: there are 20 steps of width 0.15, so y = 1.0
            // gives 6.67, rounded to step 7, octave 1, offset 2, scale value 5, and pitch 12 + 5 +
            // 36 = 53.
            int step = Mathf.RoundToInt((Position.y - minY) / individualWidth);

            // FloorToInt keeps offset inside the scale even below minY: step -1 gives octave -1
            // and offset 4.
            int octave = Mathf.FloorToInt((float)step / scales[Options.Music.scale].Length);
            int offset = step - octave * scales[Options.Music.scale].Length;
            int pitch = 12 * octave + scales[Options.Music.scale][offset];
            pitch = pitch + minPitch;

            // Left and right memories are separate, so both hands can sound the same pitch; if the
            // instrument matches no case, nothing spawns but the pitch is still recorded.
            if (left && pitch != lastLeftPitchY)
            {
                switch (Options.Music.instrument)
                {
                    case Instrument.Piano:
                        CreatePrefab(left, 0, pitch, Position);
                        break;
                    case Instrument.Guitar:
                        CreatePrefab(left, 1, pitch, Position);
                        break;
                    case Instrument.SynthA:
                        CreatePrefab(left, 2, pitch, Position);
                        break;
                    case Instrument.SynthB:
                        CreatePrefab(left, 3, pitch, Position);
                        break;
                }
                lastLeftPitchY = pitch;
            }
            if (!left && pitch != lastRightPitchY)
            {
                switch (Options.Music.instrument)
                {
                    case Instrument.Piano:
                        CreatePrefab(left, 0, pitch, Position);
                        break;
                    case Instrument.Guitar:
                        CreatePrefab(left, 1, pitch, Position);
                        break;
                    case Instrument.SynthA:
                        CreatePrefab(left, 2, pitch, Position);
                        break;
                    case Instrument.SynthB:
                        CreatePrefab(left, 3, pitch, Position);
                        break;
                }
                lastRightPitchY = pitch;
            }
        }

        void PlayPitchX(Vector3 Position, bool left)
        {
            int totalNotes = scales[Options.Music.scale].Length * octaves;
            float individualWidth = (maxX - minX) / totalNotes;
            int step = Mathf.RoundToInt((Position.x - minX) / individualWidth);
            int octave = Mathf.FloorToInt((float)step / scales[Options.Music.scale].Length);
            int offset = step - octave * scales[Options.Music.scale].Length;

            int pitch = 12 * octave + scales[Options.Music.scale][offset];
            pitch = pitch + minPitch;

            // Every instrument case here uses prefab index 4, so the X-axis sound does not change
            // with the instrument.
            if (left && pitch != lastLeftPitchX)
            {
                switch (Options.Music.instrument)
                {
                    case Instrument.Piano:
                        CreatePrefab(left, 4, pitch, Position);
                        break;
                    case Instrument.Guitar:
                        CreatePrefab(left, 4, pitch, Position);
                        break;
                    case Instrument.SynthA:
                        CreatePrefab(left, 4, pitch, Position);
                        break;
                    case Instrument.SynthB:
                        CreatePrefab(left, 4, pitch, Position);
                        break;
                }
                lastLeftPitchX = pitch;
            }
            if (!left && pitch != lastRightPitchX)
            {
                switch (Options.Music.instrument)
                {
                    case Instrument.Piano:
                        CreatePrefab(left, 4, pitch, Position);
                        break;
                    case Instrument.Guitar:
                        CreatePrefab(left, 4, pitch, Position);
                        break;
                    case Instrument.SynthA:
                        CreatePrefab(left, 4, pitch, Position);
                        break;
                    case Instrument.SynthB:
                        CreatePrefab(left, 4, pitch, Position);
                        break;
                }
                lastRightPitchX = pitch;
            }
        }

        /// <summary>
        /// Spawns the prefab at pos under this object, names it after the pitch, and starts its
        /// AudioNote with pitch times four as the last argument, so pitch 53 becomes 212.
        /// </summary>
        void CreatePrefab(bool left, int index, int pitch, Vector3 pos)
        {
            GameObject newObject = Instantiate(instrumentPrefabs[index], pos, Quaternion.identity) as GameObject;
            newObject.name = "Note_" + pitch;
            newObject.transform.parent = this.transform;

            newObject.transform.position = pos;
            newObject.GetComponent<AudioNote>().Play(4, -1, 0, pitch * 4f);
        }



        /// <summary>
        /// ResetLeft and ResetRight clear both the Y and the X memory, so the next stroke's first
        /// notes sound.
        /// </summary>
        public void ResetLeft()
        {
            lastLeftPitchY = -1;
            lastLeftPitchX = -1;
        }

        public void ResetRight()
        {
            lastRightPitchY = -1;
            lastRightPitchX = -1;
        }

    }
}
