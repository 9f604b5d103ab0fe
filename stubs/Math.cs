// Stand-in for the Unity engine (not Unity's code): vectors, rotations (through System.Numerics),
// random numbers and the frame clock.
using System;

namespace UnityEngine
{
    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 zero => new Vector3(0, 0, 0);

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);

        public static Vector3 operator -(Vector3 a, Vector3 b) => a + -b;

        public static Vector3 operator -(Vector3 a) => a * -1;

        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);

        public static float Distance(Vector3 a, Vector3 b) => ((System.Numerics.Vector3)(a - b)).Length();

        public static Vector3 MoveTowards(Vector3 current, Vector3 target, float maxDistanceDelta)
        {
            float distance = Distance(current, target);
            return distance <= maxDistanceDelta ? target : current + (target - current) * (maxDistanceDelta / distance);
        }

        public static implicit operator System.Numerics.Vector3(Vector3 v) => new System.Numerics.Vector3(v.x, v.y, v.z);

        public static implicit operator Vector3(System.Numerics.Vector3 v) => new Vector3(v.X, v.Y, v.Z);

        public override string ToString() => $"({x:0.0}, {y:0.0}, {z:0.0})";
    }

    public struct Quaternion
    {
        public float x, y, z, w;

        public Quaternion(float x, float y, float z, float w)
        {
            this.x = x;
            this.y = y;
            this.z = z;
            this.w = w;
        }

        public static Quaternion identity => new Quaternion(0, 0, 0, 1);

        // Unity's order: Z, then X, then Y.
        public static Quaternion Euler(Vector3 euler) =>
            System.Numerics.Quaternion.CreateFromYawPitchRoll(euler.y * MathF.PI / 180, euler.x * MathF.PI / 180, euler.z * MathF.PI / 180);

        public static Quaternion LookRotation(Vector3 forward) =>
            System.Numerics.Quaternion.CreateFromYawPitchRoll(MathF.Atan2(forward.x, forward.z), MathF.Atan2(-forward.y, MathF.Sqrt(forward.x * forward.x + forward.z * forward.z)), 0);

        public static Quaternion Slerp(Quaternion a, Quaternion b, float t) => System.Numerics.Quaternion.Slerp(a, b, Math.Clamp(t, 0, 1));

        public static Quaternion Inverse(Quaternion q) => System.Numerics.Quaternion.Inverse(q);

        public static Quaternion operator *(Quaternion a, Quaternion b) => System.Numerics.Quaternion.Multiply(a, b);

        public static Vector3 operator *(Quaternion q, Vector3 v) => System.Numerics.Vector3.Transform(v, q);

        public static implicit operator System.Numerics.Quaternion(Quaternion q) => new System.Numerics.Quaternion(q.x, q.y, q.z, q.w);

        public static implicit operator Quaternion(System.Numerics.Quaternion q) => new Quaternion(q.X, q.Y, q.Z, q.W);
    }

    public static class Random
    {
        static readonly System.Random random = new System.Random();

        /// <summary>
        /// The maximum is never returned here, because NextDouble stays below 1; Unity's float
        /// Range can return max.
        /// </summary>
        public static float Range(float min, float max) => min + (float)random.NextDouble() * (max - min);

        // The upper bound is left out.
        public static int Range(int min, int max) => random.Next(min, max);

        public static Vector3 insideUnitSphere
        {
            get
            {
                Vector3 point;
                do
                {
                    point = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f));
                } while (Vector3.Distance(point, Vector3.zero) > 1);
                return point;
            }
        }
    }

    // Engine.Frame moves the clock: one frame is 1/60 s of real time, scaled by timeScale.
    public static class Time
    {
        public static float timeScale { get; set; } = 1;
        public static float deltaTime { get; internal set; }
        public static float timeSinceLevelLoad { get; internal set; }
        public static float realtimeSinceStartup { get; internal set; }
    }
}
