// Plain stand-in for the Unity engine (UnityEngine.Random): not the engine itself.
using System;

namespace UnityEngine
{
    /// <summary>Global pseudo-random source backed by System.Random.</summary>
    public static class Random
    {
        static System.Random rng = new System.Random();

        /// <summary>Reseeds the generator so the following sequence repeats.</summary>
        public static void InitState(int seed) => rng = new System.Random(seed);

        /// <summary>0..1, both ends inclusive.</summary>
        public static float value => rng.Next(0, (1 << 24) + 1) / (float)(1 << 24);

        /// <summary>min..max, both ends inclusive.</summary>
        public static float Range(float min, float max) => min + (max - min) * value;

        /// <summary>min..max-1 (max exclusive); min when equal; a reversed range gives max+1..min as in Unity.</summary>
        public static int Range(int min, int max)
        {
            if (max > min) return min + (int)(rng.NextDouble() * ((long)max - min));
            if (max < min) return min - (int)(rng.NextDouble() * ((long)min - max));
            return min;
        }

        public static Vector2 insideUnitCircle
        {
            get
            {
                double ang = rng.NextDouble() * Math.PI * 2, r = Math.Sqrt(rng.NextDouble());
                return new Vector2((float)(Math.Cos(ang) * r), (float)(Math.Sin(ang) * r));
            }
        }
    }
}
